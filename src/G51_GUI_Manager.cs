/*
 * Drives UI windows that are shown and hidden through Animator triggers. Each entry of the windows
 * list groups animators with their in and out trigger names and a pair of UnityEvents. Callers
 * pick an entry by list index or by WindowName, and the manager runs that entry's WindowSetActive
 * coroutine on itself. In play mode Awake publishes the static instance and Start switches on
 * every animator's GameObject; in edit mode, ticking refreshNames relabels the list entries once.
 * Each entry keeps its own isActive flag, so a repeated show or hide request is ignored until the
 * state flips.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

[ExecuteInEditMode]
public class G51_GUI_Manager : MonoBehaviour
{
    /// <summary>
    /// Set only in play mode, by Awake, so edit-mode runs leave it alone; the last manager to wake
    /// replaces it.
    /// </summary>
    public static G51_GUI_Manager instance;

    /// <summary>
    /// Inspector toggle used as a one-shot button: Update relabels the list and then clears it.
    /// </summary>
    public bool refreshNames;

    public List<G51__WindowPropertys> windows;

    private int last_windowsCount;

    private bool inAction;

    private void Awake()
    {
        if (Application.isPlaying)
        {
            instance = this;
        }        
    }
    private void Start()
    {
        if (Application.isPlaying)
        {
            // Switches on the GameObject of every assigned animator so their triggers can take
            // effect; null window entries and null animator slots are skipped.
            EnableAllWindowsObj();
        }
    }
    void Update()
    {
        // ExecuteInEditMode makes Update run in the editor too, and the relabel happens only
        // there.
        if (!Application.isPlaying)
        {
            if (refreshNames)
            {
                RefreshAnimatorsNames();
                refreshNames = false;
            }
        }
    }
    public void G51_GUI_ShowWindow_ById(int id)
    {
        // Indexes the list directly, so an id outside 0..Count-1 throws before the null check,
        // which only guards empty list slots.
        G51__WindowPropertys findWindowProp = windows[id];

        if (findWindowProp != null)
            StartCoroutine(findWindowProp.WindowSetActive(true));
    }
    public void G51_GUI_HideWindow_ById(int id)
    {
        G51__WindowPropertys findWindowProp = windows[id];

        if (findWindowProp != null)
            StartCoroutine(findWindowProp.WindowSetActive(false));
        else
            print("WINDOW IS NULL");
    }
    public void G51_GUI_ShowWindow_ByName(string name)
    {
        G51__WindowPropertys findWindowProp = FindWindowPropByName(name);

        if (findWindowProp != null)
            StartCoroutine(findWindowProp.WindowSetActive(true));
    }
    public void G51_GUI_HideWindow_ByName(string name)
    {
        G51__WindowPropertys findWindowProp = FindWindowPropByName(name);

        if (findWindowProp != null)
            StartCoroutine(findWindowProp.WindowSetActive(false));
    }
    private G51__WindowPropertys FindWindowPropByName(string nameStr)
    {
        G51__WindowPropertys value = null;

        // Scans the whole list without stopping early, so when names repeat the last match wins;
        // with no match it returns null and the callers do nothing.
        for (int i = 0; i < windows.Count; i++)
        {
            if (windows[i].WindowName == nameStr)
            {
                value = windows[i];
            }
        }

        return value;
    }
    private void EnableAllWindowsObj()
    {
        foreach (G51__WindowPropertys item in windows)
        {
            if (item != null)
            {
                foreach (var anims in item.animators)
                {
                    if (anims != null)
                    {
                        anims.animator.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
    private void RefreshAnimatorsNames()
    {
        for (int i = 0; i < windows.Count; i++)
        {
            G51__WindowPropertys item = windows[i];

            if (item != null)
            {
                // Labels each entry from its index and WindowName, for example "0 MainMenu", so
                // the inspector list shows both.
                item.name = i + " " + item.WindowName;

                foreach (var anims in item.animators)
                {
                    if (anims != null)
                    {
                        // Each animator slot takes the name of the GameObject that carries its
                        // Animator.
                        anims.name = anims.animator.gameObject.name;
                    }
                }
            }
        }
    }
    private IEnumerator InActionWait(float time)
    {
        yield return new WaitForSecondsRealtime(time);
        inAction = false;
    }

    /// <summary>
    /// Inspector-serialized settings for one window: its lookup name, show delay, animators and
    /// show/hide events.
    /// </summary>
    [Serializable]
    public class G51__WindowPropertys
    {
        [HideInInspector]
        public string name;

        public string WindowName;

        [HideInInspector]
        public bool isActive;

        public float ShowAnim_Delay = 0.25f;
        public float ShowAnim_Lenght = 0.65f;

        public List<AnimatorParameters> animators;

        public EventsWillDo eventsWillDo;

        /// <summary>
        /// Showing waits ShowAnim_Delay seconds of real time, unaffected by Time.timeScale, and
        /// only then checks isActive, so two show requests within the delay fire the In triggers
        /// and DoOnShow once; hiding fires at once with no wait.
        /// </summary>
        public IEnumerator WindowSetActive(bool value)
        {
            if (value)
            {
                yield return new WaitForSecondsRealtime(ShowAnim_Delay);

                if (!isActive)
                {
                    foreach (var anims in animators)
                    {
                        anims.animator.SetTrigger(anims.InTriggerKey);
                    }

                    eventsWillDo.DoOnShow.Invoke();

                    // The flag is set after the events, so DoOnShow listeners still see the window
                    // as inactive.
                    isActive = true;
                }
            }
            else
            {
                if (!value && isActive)
                {
                    foreach (var anims in animators)
                    {
                        anims.animator.SetTrigger(anims.OutTriggerKey);
                    }

                    eventsWillDo.DoOnHide.Invoke();

                    isActive = false;
                }
            }
        }

        /// <summary>
        /// Pairs one Animator with the trigger names fired on show and on hide.
        /// </summary>
        [Serializable]
        public class AnimatorParameters
        {
            [HideInInspector]
            public string name;
            public Animator animator;
            public string InTriggerKey;
            public string OutTriggerKey;
        }

        /// <summary>
        /// Listeners run once per actual state change, after the animator triggers are set.
        /// </summary>
        [Serializable]
        public class EventsWillDo
        {
            public UnityEvent DoOnShow;
            public UnityEvent DoOnHide;
        }
    }
}
