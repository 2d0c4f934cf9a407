/*
 * Drives Main through the example's Scene helpers; xUnit makes a new instance per test, so each
 * starts from a freshly built scene. Tests call the Bu methods directly and read panels, texts and
 * images to check the outcome. Run steps frames until the game waits and returns the colour
 * indices shown, Clear presses them back in order and returns the next level's, and Frames and
 * Until step a count or up to a scene number; each frame being 1/60 s, frame counts stand for
 * time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class: the scene shares Unity's static Time and Camera.main, so these run one at a time.
public class GameTests
{
    private readonly Main main = Scene.Build();

    // Runs the game until it waits for a press; returns the colours shown, read off RPImage
    // each time the timer starts again.
    private List<int> Run()
    {
        var shown = new List<int>();
        // MinValue makes the first scene-2 frame count; after that the fill rises only when the
        // timer restarts for the next colour.
        float fill = float.MinValue;
        Scene.Run(main, m =>
        {
            if (m.scenenum == 2 && m.TimerImage.fillAmount > fill)
                shown.Add(System.Array.IndexOf(m.ishor ? m.colorimagesH : m.colorimages, m.RPImage.sprite));
            fill = m.TimerImage.fillAmount;
        });
        return shown;
    }

    private List<int> Clear(List<int> colors)
    {
        // Pressing through BuCheck directly skips Press's check that the button is shown.
        colors.ForEach(main.BuCheck);
        return Run();
    }

    private void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Scene.Frame(main);
    }

    private void Until(int scene)
    {
        // No frame limit: this returns only once the scene is reached.
        while (main.scenenum != scene)
            Scene.Frame(main);
    }

    private static void Near(Color expected, Color actual)
    {
        // Alpha is not compared.
        Assert.Equal(expected.r, actual.r, 3);
        Assert.Equal(expected.g, actual.g, 3);
        Assert.Equal(expected.b, actual.b, 3);
    }

    [Fact]
    public void NormalGameClearsALevelAndAsksForOneColourMore()
    {
        main.BuStart();
        Assert.Equal("Remember <size=150>1</size> Color", main.ECNum.text);
        var first = Run();
        Assert.Single(first);
        Assert.True(main.CheckPanel.activeSelf);
        main.BuCheck(first[0]);
        Scene.Frame(main);
        Assert.True(main.CollectPanel.activeSelf);
        Assert.Equal(2, Run().Count);
        Assert.Equal("2nd", main.ENum.text);
        Assert.Equal("Remember <size=150>2</size> Colors", main.ECNum.text);
    }

    [Fact]
    public void HorrorGameShowsItsObjectSoundAndSpritesUntilBack()
    {
        main.BuHorStart();
        var shown = Run();
        Assert.True(main.horr.activeSelf);
        Assert.False(main.ASAS.mute);
        Assert.Contains(main.RPImage.sprite, main.colorimagesH);
        // Presses red, or green when red came first, so the press never matches the first colour
        // and leads to the result screen.
        main.BuCheck(shown[0] == 1 ? 2 : 1);
        main.BuBack();
        Assert.False(main.horr.activeSelf);
        Assert.True(main.ASAS.mute);
    }

    [Fact]
    public void WrongPressShowsTheLevelsClearedAndBackStartsAgain()
    {
        main.BuStart();
        var shown = Clear(Run());
        main.BuCheck(shown[0]);
        // While several colours are on, no colour shows twice in a row, so this second press of
        // shown[0] is wrong and ends the game after one cleared level.
        main.BuCheck(shown[0]);
        Assert.True(main.IncollectPanel.activeSelf);
        Assert.Equal("Result : <size=150>1</size>colors", main.IPResult.text);
        main.BuBack();
        Assert.True(main.TitlePanel.activeSelf);
        main.BuStart();
        Assert.Equal("1st", main.ENum.text);
        Assert.Single(Run());
    }

    [Fact]
    public void SettingsApplyTheTimePerColourAndTheColoursOn()
    {
        main.BuSettings();
        main.SPSlider.value = 0.4f;
        Scene.Frame(main);
        Assert.Equal("Time per a Color : 1.00s", main.SPText.text);
        foreach (var toggle in main.Ts)
            toggle.isOn = !toggle.isOn;
        main.BuOK();
        main.BuStart();
        Until(2);
        Assert.Equal("1.00", main.TimeTMPUGUI.text);
        var shown = Clear(Clear(Run()));
        // Every toggle was flipped and only white, cyan, magenta and black are on now, so red,
        // green, blue and yellow were the ones on before.
        Assert.All(shown, c => Assert.Contains(c, new[] { 0, 4, 5, 7 }));
        Assert.Equal(new[] { true, false, false, false, true, true, false, true },
            Enumerable.Range(0, 8).Select(i => main.ContentTF.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void SettingsKeepAColourOnAndOneColourRepeats()
    {
        main.BuSettings();
        foreach (var toggle in main.Ts)
            toggle.isOn = false;
        main.BuOK();
        // With every toggle off, OK is refused and the settings stay open.
        Assert.True(main.SettingsPanel.activeSelf);
        main.Ts[3].isOn = true;
        main.BuOK();
        main.BuStart();
        // With blue alone on, level 2 shows it twice, the one case where a colour repeats.
        Assert.Equal(new[] { 3, 3 }, Clear(Run()));
    }

    [Fact]
    public void TheCountdownNamesEachLevelWithItsOrdinal()
    {
        var ordinals = new List<string>();
        main.BuStart();
        // ENum still holds the countdown's ordinal when Run returns, so one is read per level.
        for (var shown = Run(); ordinals.Count < 23; shown = Clear(shown))
            ordinals.Add(main.ENum.text);
        Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "22nd", "23rd" },
            new[] { 1, 2, 3, 4, 11, 12, 13, 21, 22, 23 }.Select(level => ordinals[level - 1]));
    }

    [Fact]
    public void NoColourIsShownTwiceInARow()
    {
        main.BuSettings();
        for (int i = 0; i < 8; i++)
            main.Ts[i].isOn = i < 2;
        main.BuOK();
        main.BuStart();
        var shown = Run();
        // With only white and red on, each level's sequence must alternate.
        for (int level = 1; level <= 8; level++, shown = Clear(shown))
            Assert.All(shown.Zip(shown.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
    }

    [Fact]
    public void AnswerSwatchesFillInAndTheExtrasGoAtTheNextCheck()
    {
        main.BuStart();
        var shown = Clear(Run());
        Assert.True(main.CPQuestion.activeSelf);
        Assert.False(main.CPContect2.activeSelf);
        main.BuCheck(shown[0]);
        Assert.True(main.CPContect2.activeSelf);
        Assert.False(main.CPQuestion.activeSelf);
        Assert.Equal(1, main.CPContect2.transform.childCount);
        main.BuCheck(shown[1]);
        Assert.Equal(new[] { Scene.Values[shown[0]], Scene.Values[shown[1]] },
            new[] { 0, 1 }.Select(i => main.CPContect2.transform.GetChild(i).GetComponent<Image>().color));
        Run();
        // The next level's check leaves one swatch and shows the question again.
        Assert.Equal(1, main.CPContect2.transform.childCount);
        Assert.True(main.CPQuestion.activeSelf);
    }

    [Fact]
    public void ThePressedColourFlashesAndFadesBack()
    {
        main.BuStart();
        int color = Run()[0];
        main.BuCheck(color);
        Scene.Frame(main);
        // After one frame the expected colour is 3/60 of the way from the flash (pressed colour
        // plus half white) to 80% white; by 21 frames that rate passes 1, which Lerp clamps, so
        // the background rests at 80% white.
        Near(Color.Lerp(Scene.Values[color] + Color.white * 0.5f, Color.white * 0.8f, 3f / 60f), Camera.main.backgroundColor);
        Frames(20);
        Near(Color.white * 0.8f, Camera.main.backgroundColor);
    }

    [Fact]
    public void TheTimerCountsDownEachPhase()
    {
        main.BuStart();
        Frames(30);
        // Half a second in, 1.50 left and fill 0.75 mean a two-second countdown.
        Assert.Equal("1.50", main.TimeTMPUGUI.text);
        Assert.Equal(0.75f, main.TimerImage.fillAmount, 2);
        main.BuCheck(Run()[0]);
        Frames(16);
        Assert.Equal("0.75", main.TimeTMPUGUI.text);
        Assert.Equal(0.75f, main.SubTimerImage.fillAmount, 2);
        Until(2);
        Frames(45);
        // Ranges allow for the frame on which the phase began.
        Assert.InRange(float.Parse(main.TimeTMPUGUI.text), 0.2f, 0.3f);
        Assert.InRange(main.TimerImage.fillAmount, 0.4f, 0.6f);
    }
}
