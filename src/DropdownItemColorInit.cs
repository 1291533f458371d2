/*
 * Builds small coloured rounded-rectangle sprites and uses them as option icons in three dropdowns
 * at once. The loop walks MyDropdown's options by index; for each of the first eight it sets one
 * background and one border colour, asks RectangleCreator for a texture, wraps it in a sprite, and
 * assigns that same sprite to the option at the same index in MyDropdown2 and MyDropdown3. The
 * three dropdowns therefore share icons position by position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DropdownItemColorInit : MonoBehaviour {

    /// <summary>
    /// All three must be assigned in the Inspector. MyDropdown sets how many options are visited,
    /// and the other two need at least as many options, up to eight, or indexing their options list
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public Dropdown MyDropdown;
    public Dropdown MyDropdown2;
    public Dropdown MyDropdown3;


    /// <summary>
    /// Each texture is requested at 20 by 20 with a corner radius of 20 and a border thickness of
    /// 1.
    /// </summary>
    private int width = 20;
    private int height = 20;
    /// <summary>
    /// Never assigned, so it stays 0; the white option passes 0 + 2 = 2.
    /// </summary>
    private int borderShadow;
    private float initialShadowIntensity = 5f;
    private float finalShadowIntensity = 5f;
    /// <summary>
    /// Reused for every option and cleared at the top of each pass, so each texture gets exactly
    /// one background and one border colour.
    /// </summary>
    private List<Color32> backgroundColors = new List<Color32>();
    private List<Color32> borderColors = new List<Color32>();
    private int borderRadius = 20;
    private int borderThickness = 1;


    /// <summary>
    /// Awake runs once when the component loads, so the icons are in place before any later Start
    /// or user interaction.
    /// </summary>
    private void Awake()
    {
        // foreach gives no index, so i counts it; it picks the colour and the matching slot in the
        // other two dropdowns.
        int i = 0;
        foreach (var option in MyDropdown.options)
        {
            backgroundColors.Clear();
            borderColors.Clear();
            switch (i)
            {
                case 0:
                    backgroundColors.Add(Color.black);
                    // This border colour has alpha 0; Color constants such as Color.black convert
                    // implicitly to Color32 when added.
                    borderColors.Add(new Color32(111, 8, 99, 0));
                    Texture2D texture1 = RectangleCreator.CreateRoundedRectangleTexture(4, width, height, borderThickness, borderRadius, borderShadow, backgroundColors, borderColors, initialShadowIntensity, finalShadowIntensity);
                    // The rect spans the whole texture and the pivot (0, 0) is its bottom-left
                    // corner.
                    Sprite sprite1 = Sprite.Create(texture1, new Rect(0, 0, texture1.width, texture1.height), new Vector2(0, 0));
                    option.image = sprite1;
                    // One Sprite object is shared by all three dropdowns, so no extra texture is
                    // made per dropdown.
                    MyDropdown2.options[0].image = sprite1;
                    MyDropdown3.options[0].image = sprite1;
                    break;
                case 1:
                    backgroundColors.Add(Color.blue);
                    borderColors.Add(new Color32(111, 8, 99, 0));
                    Texture2D texture2 = RectangleCreator.CreateRoundedRectangleTexture(4, width, height, borderThickness, borderRadius, borderShadow, backgroundColors, borderColors, initialShadowIntensity, finalShadowIntensity);
                    Sprite sprite2 = Sprite.Create(texture2, new Rect(0, 0, texture2.width, texture2.height), new Vector2(0, 0));
                    option.image = sprite2;
                    MyDropdown2.options[1].image = sprite2;
                    MyDropdown3.options[1].image = sprite2;
                    break;
                case 2:
                    backgroundColors.Add(Color.green);
                    borderColors.Add(new Color32(111, 8, 99, 0));
                    Texture2D texture3 = RectangleCreator.CreateRoundedRectangleTexture(4, width, height, borderThickness, borderRadius, borderShadow, backgroundColors, borderColors, initialShadowIntensity, finalShadowIntensity);
                    Sprite sprite3 = Sprite.Create(texture3, new Rect(0, 0, texture3.width, texture3.height), new Vector2(0, 0));
                    option.image = sprite3;
                    MyDropdown2.options[2].image = sprite3;
                    MyDropdown3.options[2].image = sprite3;
                    break;
                case 3:
                    backgroundColors.Add(Color.cyan);
                    borderColors.Add(new Color32(111, 8, 99, 0));
                    Texture2D texture4 = RectangleCreator.CreateRoundedRectangleTexture(4, width, height, borderThickness, borderRadius, borderShadow, backgroundColors, borderColors, initialShadowIntensity, finalShadowIntensity);
                    Sprite sprite4 = Sprite.Create(texture4, new Rect(0, 0, texture4.width, texture4.height), new Vector2(0, 0));
                    option.image = sprite4;
                    MyDropdown2.options[3].image = sprite4;
                    MyDropdown3.options[3].image = sprite4;
                    break;
                case 4:
                    backgroundColors.Add(Color.red);
                    borderColors.Add(new Color32(111, 8, 99, 0));
                    Texture2D texture5 = RectangleCreator.CreateRoundedRectangleTexture(4, width, height, borderThickness, borderRadius, borderShadow, backgroundColors, borderColors, initialShadowIntensity, finalShadowIntensity);
                    Sprite sprite5 = Sprite.Create(texture5, new Rect(0, 0, texture5.width, texture5.height), new Vector2(0, 0));
                    option.image = sprite5;
                    MyDropdown2.options[4].image = sprite5;
                    MyDropdown3.options[4].image = sprite5;
                    break;
                case 5:
                    backgroundColors.Add(Color.magenta);
                    borderColors.Add(new Color32(111, 8, 99, 0));
                    Texture2D texture6 = RectangleCreator.CreateRoundedRectangleTexture(4, width, height, borderThickness, borderRadius, borderShadow, backgroundColors, borderColors, initialShadowIntensity, finalShadowIntensity);
                    Sprite sprite6 = Sprite.Create(texture6, new Rect(0, 0, texture6.width, texture6.height), new Vector2(0, 0));
                    option.image = sprite6;
                    MyDropdown2.options[5].image = sprite6;
                    MyDropdown3.options[5].image = sprite6;
                    break;
                case 6:
                    backgroundColors.Add(Color.yellow);
                    borderColors.Add(new Color32(111, 8, 99, 0));
                    Texture2D texture7 = RectangleCreator.CreateRoundedRectangleTexture(4, width, height, borderThickness, borderRadius, borderShadow, backgroundColors, borderColors, initialShadowIntensity, finalShadowIntensity);
                    Sprite sprite7 = Sprite.Create(texture7, new Rect(0, 0, texture7.width, texture7.height), new Vector2(0, 0));
                    option.image = sprite7;
                    MyDropdown2.options[6].image = sprite7;
                    MyDropdown3.options[6].image = sprite7;
                    break;
                case 7:
                    backgroundColors.Add(Color.white);
                    borderColors.Add(Color.black);
                    // Index 7 differs: white fill with a black border, thickness 1 + 2 = 3 and
                    // border shadow 0 + 2 = 2.
                    Texture2D texture8 = RectangleCreator.CreateRoundedRectangleTexture(4, width, height, borderThickness + 2, borderRadius, borderShadow + 2, backgroundColors, borderColors, initialShadowIntensity, finalShadowIntensity);
                    Sprite sprite8 = Sprite.Create(texture8, new Rect(0, 0, texture8.width, texture8.height), new Vector2(0, 0));
                    option.image = sprite8;
                    MyDropdown2.options[7].image = sprite8;
                    MyDropdown3.options[7].image = sprite8;
                    break;
                // Options past index 7 get no image; only their index is logged.
                default: Debug.Log(i); break;
            }
            i++;
        }
    }
}
