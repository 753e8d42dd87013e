/*
 * Builds a custom font's glyph table from sprites in the editor. When the import flag is ticked,
 * Update pairs each sprite with the character at the same position in text. It converts the
 * sprite's texture rectangle into UV fractions and its pixel size into glyph geometry scaled by
 * pixelPerUnit, then writes the array into the font. It finally prints a line spacing to be
 * entered by hand and clears the flag, so the pass runs once per tick of the flag.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class FontImporter : MonoBehaviour
{
	[Tooltip("Последовательно пропиши все символы, соответсвующие спрайтам...")]
	public string text;
	[Tooltip("Максимальная высота символа")]
	public float charMaxHeight;
	[Tooltip("Сдвиг чаров по Y")]
	public float pixelYoffset;
	[Tooltip("Размер шрифта")]
	public float pixelPerUnit;
	[Tooltip("Список всех символов - спрайтов, обязательно последовательность должна соответсвовать символами из [text]")]
	public List<Sprite> sprites;
	[Tooltip("Вкинь сюда кастом фонт")]
	public Font font;
	[Tooltip("Нажми чтобы упаковать спрайты в кастомфонт")]
	public bool import;
	[Tooltip("Задай ручками в кастом фонте этот лайнспэйсинг, скрипт не может дотянуться до этого параметра :C")]
	public float  setThatLineSpacing;
	
	void Update ()
	{
		if(import)
		{
			// The array is sized by sprites, so text needs at least as many characters as there
			// are sprites, or text[i] throws.
			CharacterInfo[] tarr = new CharacterInfo[sprites.Count];
			for (int i = 0; i < sprites.Count; i++) 
			{
				Sprite ts = sprites[i];
				CharacterInfo ti = new CharacterInfo();
				ti.index = text[i];
				ti.uv.x = ts.textureRect.x / ts.texture.width;
				ti.uv.y = ts.textureRect.y / ts.texture.height;
				ti.uv.width = ts.textureRect.width / ts.texture.width;
				ti.uv.height = ts.textureRect.height / ts.texture.height;
				ti.vert.x = ts.rect.width / 2f / pixelPerUnit;
				ti.vert.y = pixelYoffset / pixelPerUnit;
				ti.vert.width = ts.rect.width / pixelPerUnit;
				ti.vert.height = -ts.rect.height / pixelPerUnit;
				// Adds one pixel of spacing before scaling and rounds to whole units, e.g. width
				// 15 at pixelPerUnit 1 gives advance 16.
				ti.advance = Mathf.RoundToInt((ts.rect.width + 1f) / pixelPerUnit);
				tarr[i] = ti;
				print(text[i]+" упакован.");
			}
			font.characterInfo = tarr;
			setThatLineSpacing = charMaxHeight / pixelPerUnit;
			print("========== УПАКОВКА ПРОШЛА УСПЕШНО. ===========");
			print("1) Выставь в параметрах кастомного шрифта лайн спэйсинг:");
			print(setThatLineSpacing);
			print("2) После этого реимпортни кастомфонт в проекте, чтобы увидеть результат");
			import = false;
		}
	}
	
	void Start ()
	{
		// Removes the component in play mode, so the import only runs in the editor.
		if (Application.isPlaying)
		{
			DestroyImmediate(this);
		}
	}
}
