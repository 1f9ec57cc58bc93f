// The utilities other code offers, one short test each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class UtilityTests : Play
{
    [Fact]
    public void TimeFormatterShowsTheLargestUnitsFirst()
    {
        // Without a count, two units are kept here: 1 day 2 h 3 m 4 s gives "1d 2h", and the
        // minutes and seconds are dropped.
        Assert.Equal("1d 2h", TimeFormatter.GetString(new TimeSpan(1, 2, 3, 4)));
        // A zero unit inside the kept range still prints, as the 0m between 2h and 5s shows.
        Assert.Equal("2h 0m 5s", TimeFormatter.GetString(new TimeSpan(2, 0, 5), 3));
        // 185 s is 3 m 5 s, and keeping one unit leaves "3m".
        Assert.Equal("3m", TimeFormatter.GetString(TimeSpan.FromSeconds(185), 1));
        // A negative span comes out as 0s.
        Assert.Equal("0s", TimeFormatter.GetString(TimeSpan.FromSeconds(-5)));
    }

    [Fact]
    public void StringBuilderConcatWritesPaddedNumbersInAnyBase()
    {
        var sb = new StringBuilder("x");
        // Each Concat returns the builder, so calls chain with Append. Traced: -42 with width 5
        // gives the sign, then 00042. 255u with width 0, pad '0' and base 16 gives FF.
        // int.MinValue, whose magnitude does not fit in an int, still prints in full. 7 with width
        // 3 and pad ' ' gives two spaces, then 7.
        sb.Concat(-42, 5).Append(' ').Concat(255u, 0, '0', 16).Append(' ').Concat(int.MinValue).Append(' ').Concat(7, 3, ' ');
        Assert.Equal("x-00042 FF -2147483648   7", sb.ToString());
    }

    [Fact]
    public void EnumMapsValuesToTheirIndexInValueOrder()
    {
        Assert.Equal(new[] { PiecesRequired.FTU, PiecesRequired.Small, PiecesRequired.Medium, PiecesRequired.Large }, Enum<PiecesRequired>.Values);
        Assert.Equal(4, Enum<PiecesRequired>.Count);
        // IndexOf gives a value's place in Values, so Medium, third in that array, is 2.
        Assert.Equal(2, Enum<PiecesRequired>.IndexOf(PiecesRequired.Medium));
        Assert.Equal(GachaPieceUnlockType.LevelUpCar,
            Enum<PiecesRequired>.ConvertTo(PiecesRequired.Medium, PiecesRequired.Small, GachaPieceUnlockType.IncompletePuzzle));
    }

    [Fact]
    public void MaskCountsAndPicksItsBits()
    {
        // 0b1011_0000 has bits 4, 5 and 7 set, counting from 0 at the right.
        var mask = (Mask)0b1011_0000;
        Assert.Equal(3, mask.BitCount);
        Assert.True(mask.HasBit(4) && !mask.HasBit(3));
        // SetBit returns a new mask: the later checks still see only bits 4, 5 and 7, so mask
        // itself is unchanged.
        Assert.Equal(0b1011_0001, mask.SetBit(0));
        // HasAllBits needs every bit of the argument: 1010_0000 is bits 5 and 7, both set, while
        // 1100_0000 also needs bit 6, which is clear.
        Assert.True(mask.HasAllBits(0b1010_0000) && !mask.HasAllBits(0b1100_0000));
        Assert.False(mask.HasAnyBits(0b1111));
        // Bits(n) is a mask of the n lowest bits, so 4 gives 0b1111, which is 15.
        Assert.Equal(15, (int)Mask.Bits(4));
        Assert.Equal("10110000", mask.ToString());
        // RandomIndex returns the index of a set bit, and the 200 deduplicated draws are expected
        // to cover all three.
        var picked = Enumerable.Range(0, 200).Select(_ => mask.RandomIndex).Distinct().OrderBy(i => i);
        Assert.Equal(new[] { 4, 5, 7 }, picked);
    }

    [Fact]
    public void MaterialSwapperSwapsAndRestoresTheMaterialsItRecorded()
    {
        Material Make(string name) => new Material((Shader)null) { name = name };
        Material body = Make("body"), glass = Make("glass"), gray = Make("gray");
        var go = new GameObject("Car");
        var renderer = go.AddComponent<MeshRenderer>();
        // The null slot checks that gaps in the material array survive every swap.
        renderer.sharedMaterials = new[] { body, null, glass };
        var swapper = go.AddComponent<MaterialSwapper>();
        // The editor records the materials when the component is added (its Reset message).
        typeof(MaterialSwapper).GetMethod("Reset", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(swapper, null);
        swapper.Replace(glass, gray);
        Assert.Equal(new[] { body, null, gray }, renderer.sharedMaterials);
        // ReplaceAll fills each non-null slot, and the empty slot stays null.
        swapper.ReplaceAll(gray);
        Assert.Equal(new[] { gray, null, gray }, renderer.sharedMaterials);
        // ResetAll returns to what Reset recorded, undoing both swaps.
        swapper.ResetAll();
        Assert.Equal(new[] { body, null, glass }, renderer.sharedMaterials);
        swapper.SetRenderersEnabled(false);
        Assert.False(renderer.enabled);

        // GetMaterial caches its variants: the same arguments return the same instance, and zero
        // for both returns the source material itself.
        var turned = MaterialSwapper.GetMaterial(body, 1, 3);
        Assert.Same(turned, MaterialSwapper.GetMaterial(body, 1, 3));
        Assert.Same(body, MaterialSwapper.GetMaterial(body, 0, 0));
        // (0, -1, 1, 0) is the 2x2 matrix of a quarter turn, row by row: cos, -sin, sin, cos at 90
        // degrees.
        Assert.Equal(new Vector4(0, -1, 1, 0), turned.GetVector("_RotationMatrix"));
        Assert.Equal(new Vector2(0.5f, 0.5f), turned.mainTextureOffset);
    }

    [Fact]
    public void APooledItemComesBackAtItsOwnScaleUnderAScaledParent()
    {
        var prefab = new GameObject("Coin").AddComponent<Poolable>();
        prefab.transform.localScale = Vector3.one * 3;
        var canvas = new GameObject("Canvas").transform;
        canvas.localScale = Vector3.one * 0.5f;
        var item = ObjectPool.Spawn(prefab, new GameObject("Row").transform);
        ObjectPool.Despawn(item);
        // Despawn keeps the instance for reuse, so the next Spawn of the same prefab returns it.
        Assert.Same(item, ObjectPool.Spawn(prefab, canvas));
        // Had the item kept its world scale of 3 under the 0.5 canvas, its local scale would be 6,
        // but the pool gives it the prefab's own 3.
        Assert.Equal(Vector3.one * 3, item.transform.localScale);
    }

    /// <summary>
    /// A global parameter source answers HOURS with 5 and returns null for any other name.
    /// </summary>
    class Hours : RegisterGlobalParameters
    {
        public override string GetParameterValue(string name) => name == "HOURS" ? "5" : null;
    }

    [Fact]
    public void LocalizationFillsParametersAndFollowsTheLanguage()
    {
        var go = new GameObject("Reward", typeof(RectTransform));
        // The object stays inactive while its components are set up, so they only start once the
        // term is assigned.
        go.SetActive(false);
        var text = go.AddComponent<TextMeshProUGUI>();
        go.AddComponent<Localize>().mTerm = "Reward/Time/HourMinute";
        var local = go.AddComponent<LocalizationParamsManager>();
        go.SetActive(true);
        local.SetParameterValue("HOURS", "2");
        local.SetParameterValue("MINUTES", "30");
        // Each SetParameterValue refreshes the text at once, filling the term's HOURS and MINUTES
        // placeholders.
        Assert.Equal("2 hours, 30 minutes", text.text);
        local.SetParameterValue("HOURS", "3");
        Assert.Equal("3 hours, 30 minutes", text.text);

        LocalizedString hour = "Reward/Time/Hour";
        // With no global source, the placeholder is left as written.
        Assert.Equal("{[HOURS]} hours", (string)hour);
        // An active global source fills the placeholder, and once its object is inactive, the raw
        // placeholder returns.
        var global = new GameObject("Globals").AddComponent<Hours>();
        Assert.Equal("5 hours", (string)hour);
        global.gameObject.SetActive(false);
        Assert.Equal("{[HOURS]} hours", (string)hour);

        var spanish = new GameObject("Spanish").AddComponent<SetLanguage>();
        spanish._Language = "Spanish";
        // The finally puts English back, so a failing assert does not leave later tests in
        // Spanish.
        try
        {
            spanish.ApplyLanguage();
            Assert.Equal("Sí", ScriptLocalization.General.Yes);
            // The text set up earlier follows the language change and keeps its parameters, 3 and
            // 30.
            Assert.Equal("3 horas, 30 minutos", text.text);
            // An unknown language name leaves the current language as it was.
            spanish._Language = "Klingon";
            spanish.ApplyLanguage();
            Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        }
        finally { LocalizationManager.CurrentLanguage = "English"; }
        Assert.Equal("Yes", ScriptLocalization.General.Yes);
    }

    [Fact]
    public void NicerOutlineDrawsEightShiftedCopiesBehindTheMesh()
    {
        var go = new GameObject("Label", typeof(RectTransform));
        go.AddComponent<Text>();
        var outline = go.AddComponent<NicerOutline>();
        outline.effectDistance = new Vector2(700, -900);
        // Each component is clamped to ±600: 700 becomes 600 and -900 becomes -600.
        Assert.Equal(new Vector2(600, -600), outline.effectDistance);
        outline.effectDistance = new Vector2(2, 3);
        var vertex = new UIVertex { position = new Vector3(10, 20, 0), color = new Color32(255, 255, 255, 128) };
        var mesh = new VertexHelper();
        mesh.AddUIVertexTriangleStream(new List<UIVertex> { vertex, vertex, vertex });
        outline.ModifyMesh(mesh);
        var verts = new List<UIVertex>();
        mesh.GetUIVertexStream(verts);
        // Three vertices in, 27 out: eight shifted copies of the triangle come first and the
        // original three last, so the copies are drawn before the text.
        Assert.Equal(27, verts.Count);
        Assert.All(verts.Skip(24), v => Assert.Equal(vertex, v));
        // Every third vertex starts a copy, and subtracting the original position (10, 20) leaves
        // each copy's offset.
        var offsets = verts.Take(24).Where((v, i) => i % 3 == 0).Select(v => (v.position.x - 10, v.position.y - 20));
        // The four diagonal offsets come first, then the four along the axes, each at the set
        // distance of 2 and 3.
        Assert.Equal(new[] { (2f, 3f), (2f, -3f), (-2f, 3f), (-2f, -3f), (2f, 0f), (-2f, 0f), (0f, 3f), (0f, -3f) }, offsets);
        // Each copy's alpha is the outline color's alpha scaled by the vertex's own 128/255, using
        // integer division.
        Assert.All(verts.Take(24), v => Assert.Equal(((Color32)outline.effectColor).a * 128 / 255, v.color.a));
    }

    [Fact]
    public void LayoutGroupsStackTheWayTheScreenIsLongest()
    {
        RectTransform[] Row(string name, Type group)
        {
            var go = new GameObject(name, typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(500, 500);
            var layout = (HorizontalOrVerticalLayoutGroup)go.AddComponent(group);
            layout.childControlWidth = layout.childForceExpandWidth = layout.childForceExpandHeight = false;
            layout.childControlHeight = true;
            var fitter = go.AddComponent<ContentSizeFitter>();
            fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            return Enumerable.Range(0, 2).Select(i =>
            {
                var child = new GameObject("Item" + i, typeof(RectTransform));
                child.transform.SetParent(go.transform, false);
                ((RectTransform)child.transform).sizeDelta = new Vector2(100, 50);
                return (RectTransform)child.transform;
            }).ToArray();
        }
        // Two children share an x position only when they are stacked top to bottom.
        bool Vertical(RectTransform[] items) => items[0].anchoredPosition.x == items[1].anchoredPosition.x;
        var plain = Row("Plain", typeof(HorizontalAndVerticalLayoutGroup));
        var crazy = Row("Crazy", typeof(HorizontalAndVerticalLayoutGroupCrazy));
        var swapping = crazy[0].parent.GetComponent<HorizontalAndVerticalLayoutGroupCrazy>();
        try
        {
            Engine.Frame(0.02f);
            // On a screen taller than wide, both groups stack their children vertically.
            Assert.True(Vertical(plain) && Vertical(crazy));
            // Turned upright, the crazy group swaps its width and height settings and its fitter's.
            Assert.True(swapping.childControlWidth && !swapping.childControlHeight);
            Assert.Equal(ContentSizeFitter.FitMode.PreferredSize, swapping.GetComponent<ContentSizeFitter>().verticalFit);
            // A landscape screen turns both groups into side-by-side rows, and the crazy group
            // takes back the settings Row gave it.
            UnityEngine.Screen.width = 1920;
            UnityEngine.Screen.height = 1080;
            Engine.Frame(0.02f);
            Assert.False(Vertical(plain) || Vertical(crazy));
            Assert.True(!swapping.childControlWidth && swapping.childControlHeight);
            Assert.Equal(ContentSizeFitter.FitMode.PreferredSize, swapping.GetComponent<ContentSizeFitter>().horizontalFit);
        }
        finally
        {
            // Screen size is shared by every test, so the portrait size is put back even when an
            // assert fails.
            UnityEngine.Screen.width = 1080;
            UnityEngine.Screen.height = 1920;
        }
    }
}
