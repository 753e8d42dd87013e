using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Sets the SortingGroup's order from the position each frame, so objects further back (higher Z)
/// draw behind nearer ones: one order a hundredth of a unit.
/// </summary>
public class G51_SortByAxes : MonoBehaviour 
{
	SortingGroup sortingGroup;

	void Awake () 
	{
		sortingGroup = GetComponent<SortingGroup>();
	}
	
	void Update () 
	{
		sortingGroup.sortingOrder = -Mathf.RoundToInt(transform.position.z * 100f);
	}
}
