using System.Collections.Generic;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>What an editor cell shows: one image per layer of the level, filled from LDMain's images provider.</summary>
public class LDUICell : MonoBehaviour
{
    [SerializeField] private Image background;
    [SerializeField] private GameObject content;
    [SerializeField] private Image tileImage;
    [SerializeField] private Image colorImage;
    [SerializeField] private Image specialsImage;
    [SerializeField] private Image modifiersImage;
    [SerializeField] private Image ingridientImage;
    [SerializeField] private GameObject ingridientOutArrow;
    [SerializeField] private GameObject gumJar;
    [SerializeField] private TMP_Text gumJarCount;
    [SerializeField] private GameObject jar;
    [SerializeField] private List<Image> jarContents;
    [SerializeField] private Image verticalWall;
    [SerializeField] private Image horizontalWall;
    [SerializeField] private GameObject generator;
    [SerializeField] private GameObject birdTarget;
    [SerializeField] private GameObject teleportIn;
    [SerializeField] private GameObject teleportOut;
    [SerializeField] private TMP_Text teleportId;

    private LDMain main;
    private bool honeyShown = true;

    public void Init(LDMain main, IPoint position)
    {
        this.main = main;
    }

    private LDImagesProvider Images
    {
        get { return main.imagesProvider; }
    }

    public void SetCellEnabled(bool enabled)
    {
        background.enabled = enabled;
        content.SetActive(enabled);
    }

    public void SetTileImage(int type)
    {
        ShowSprite(tileImage, type == 0 ? null : Images.GetTile(type));
    }

    public void SetColorsImage(int type, Direction donutInnerType)
    {
        ShowSprite(colorImage, type == -1 ? null : Images.GetPiece(type, donutInnerType));
    }

    public void SetSpecialsImage(int type)
    {
        ShowSprite(specialsImage, Images.GetSpecial(type));
        specialsImage.gameObject.SetActive(honeyShown);
    }

    public void ClearSpecialsImage()
    {
        ShowSprite(specialsImage, null);
    }

    public void SetModifiersImage(int type, int color)
    {
        ShowSprite(modifiersImage, Images.GetModifier(type));
        modifiersImage.color = Images.GetColorTint(color);
    }

    public void ClearModifiersImage()
    {
        ShowSprite(modifiersImage, null);
    }

    public void SetIngridientOutActive(bool active)
    {
        ingridientOutArrow.SetActive(active);
    }

    public void SetIngridientImage(int type)
    {
        ShowSprite(ingridientImage, type == 0 ? null : Images.GetIngridient(type));
    }

    public void SetGumJarImage(int count)
    {
        gumJar.SetActive(count > 0);
        gumJarCount.text = count.ToString();
    }

    public void SetJarImage(List<int> types)
    {
        jar.SetActive(true);
        for (int i = 0; i < jarContents.Count; i++)
        {
            ShowSprite(jarContents[i], i < types.Count ? Images.GetJarContent(types[i]) : null);
        }
    }

    public void ClearJarContents()
    {
        jar.SetActive(false);
        jarContents.ForEach(a => ShowSprite(a, null));
    }

    public void SetWallsImages(bool isVertical, bool isHorizontal, int levelVert, int levelHor)
    {
        ShowSprite(verticalWall, isVertical ? Images.GetWall(levelVert) : null);
        ShowSprite(horizontalWall, isHorizontal ? Images.GetWall(levelHor) : null);
    }

    public void ClearWallsImage()
    {
        ShowSprite(verticalWall, null);
        ShowSprite(horizontalWall, null);
    }

    public void SetGenerator()
    {
        generator.SetActive(true);
    }

    public void ClearGenerator()
    {
        generator.SetActive(false);
    }

    public void SetBirdTarget(bool isTarget)
    {
        birdTarget.SetActive(isTarget);
    }

    public void ClearBirdTarget()
    {
        birdTarget.SetActive(false);
    }

    public void SetTeleport(bool enabled, bool isOut, string id)
    {
        teleportIn.SetActive(enabled && !isOut);
        teleportOut.SetActive(enabled && isOut);
        teleportId.text = enabled ? id : "";
    }

    public void ShowHoney()
    {
        honeyShown = true;
        specialsImage.gameObject.SetActive(true);
    }

    public void HideHoney()
    {
        honeyShown = false;
        specialsImage.gameObject.SetActive(false);
    }

    private static void ShowSprite(Image image, Sprite sprite)
    {
        image.sprite = sprite;
        image.enabled = sprite != null;
    }
}
