/*
 * Runs a color-sequence memory game as a state machine driven by scenenum in Update. The flow is a
 * 2-second explain countdown, then a remember phase that shows `level` random colors for TC
 * seconds each, then a check phase where color buttons call BuCheck. After that comes a 1-second
 * success screen that raises level and loops back to the explain phase, or the failure panel on a
 * wrong pick. Button handlers swap panels and set scenenum, passedtime and ishor. TimerSet reads
 * scenenum to pick its full duration, so scenenum must be set before calling it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Main : MonoBehaviour
{
    //ゲーム系詳細
    public GameObject TitlePanel;
    public GameObject ExplainPanel;
    public GameObject RememberPanel;
    public GameObject CheckPanel;
    public GameObject CollectPanel;
    public GameObject TimerPanel;
    public GameObject IncollectPanel;
    public GameObject SettingsPanel;
    public Transform ContentTF;
    public GameObject CPContect2;
    public GameObject CPITEM;
    public GameObject CPQuestion;
    public Image TimerImage;
    public Image SubTimerImage;
    public TextMeshProUGUI TimeTMPUGUI;
    public Image RPImage;
    public TextMeshProUGUI ENum;
    public TextMeshProUGUI ECNum;
    public TextMeshProUGUI IPResult;
    public Text SPText;
    public Slider SPSlider;
    public bool ishor;
    //ゲーム内詳細
    public int scenenum;
    /* 0 TitlePanel
     * 1 ExplainPanel
     * 2 RePanel
     * 3 CPPanel
     * 4 CollectPanel
     * 5 IncollectPanel
     * 6 SettingsPanel
     */
    private int level = 1;
    private int answerednum;
    public float TC = 0.5f;
    private float passedtime;
    /// <summary>
    /// One flag per color index 0–7; only flagged colors can appear in a sequence, and BuOK
    /// rewrites these from the toggles.
    /// </summary>
    public bool[] colorable= { false, true, true, true, false, false, true, false };
    private List<int> colorableindex = new List<int>() { 0 };
    private int colorablenum;
    private int nowcolornum = 1;
    public Sprite[] colorimages;
    public Sprite[] colorimagesH;
    /// <summary>
    /// The sequence the player must reproduce, in order; BuCheck compares each pick against
    /// colornums[answerednum].
    /// </summary>
    public List<int> colornums = new List<int>() { 0 };
    private Color BackColor = Color.white * 0.8f;
    private float colortime;
    public Toggle[] Ts;
    public GameObject horr;
    public AudioSource ASAS;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // BuCheck sets BackColor to a flash color and stamps colortime; Lerp clamps t to 1, so the
        // flash fades back to 0.8 gray over about a third of a second.
        Camera.main.backgroundColor = Color.Lerp(BackColor, Color.white * 0.8f, (Time.time - colortime) * 3);
        switch (scenenum)
        {
            case 1:
                if(ishor)
                { horr.SetActive(true); ASAS.mute = false; }
                if (Time.time - passedtime <= 2.0f)
                {
                    TimerSet(Time.time - passedtime);
                }
                else
                {
                    ExplainPanel.SetActive(false);
                    RememberPanel.SetActive(true);
                    scenenum = 2;
                    passedtime = Time.time;
                    TimerSet(0);
                    colorablenum = 0;
                    colorableindex.Clear();
                    // ContentTF's first eight children share indices with the colors, so disabled
                    // colors have their buttons hidden; both colorable and ContentTF need at least
                    // eight entries.
                    for(int i = 0; i <= 7; i++)
                    {
                        if (colorable[i])
                        {
                            colorablenum++;
                            colorableindex.Add(i);
                            ContentTF.GetChild(i).gameObject.SetActive(true);
                        }
                        else
                            ContentTF.GetChild(i).gameObject.SetActive(false);
                    }
                    colornums.Clear();
                    // BuOK refuses to close settings with every toggle off, which keeps
                    // colorableindex non-empty here.
                    colornums.Add(colorableindex[Random.Range(0, colorableindex.Count)]);
                    if (ishor)
                    {
                        RPImage.sprite = colorimagesH[colornums[0]];
                    }
                    else
                    { RPImage.sprite = colorimages[colornums[0]]; }
                    nowcolornum = 1;
                }
                break;
            case 2:
                // passedtime is not reset between colors, so the n-th color's window ends at TC*n.
                // With TC 0.5 and level 3, the colors switch at 0.5 s and 1.0 s, and the check
                // phase starts after 1.5 s.
                if(Time.time - passedtime <= TC * nowcolornum)
                {
                    // Subtracting the earlier windows makes the timer count down from TC for each
                    // color.
                    TimerSet(Time.time - passedtime - TC * (nowcolornum - 1));
                }
                else
                {
                    if(nowcolornum + 1 <= level)
                    {
                        colornums.Add(colorableindex[Random.Range(0,colorableindex.Count)]);
                        // Rerolls until the new color differs from the previous one so repeated
                        // colors stay distinguishable. The loop is skipped when only one color is
                        // enabled, since that case could never end.
                        while(colorableindex.Count >= 2 && colornums[colornums.Count - 1] == colornums[colornums.Count - 2])
                        {
                            colornums[colornums.Count - 1] = colorableindex[Random.Range(0, colorableindex.Count)];
                        }
                        if (ishor)
                        {
                            RPImage.sprite = colorimagesH[colornums[colornums.Count - 1]];
                        }
                        else
                        { RPImage.sprite = colorimages[colornums[colornums.Count - 1]]; }
                        TimerSet(0);
                        nowcolornum++;
                    }
                    else
                    {
                        RememberPanel.SetActive(false);
                        TimerPanel.SetActive(false);
                        CheckPanel.SetActive(true);
                        scenenum = 3;
                        answerednum = 0;
                        CPContect2.SetActive(false);
                        CPQuestion.SetActive(true);
                        if (CPContect2.transform.childCount >= 2)
                        {
                            // Destroys children from the last down to index 1, leaving child 0 as
                            // the reusable slot for the first answer.
                            for (int i = CPContect2.transform.childCount; i >= 2; i--)
                            {
                                Destroy(CPContect2.transform.GetChild(i - 1).gameObject);
                            }
                        }
                    }
                }
                    break;
            case 3:
                // Only correct picks raise answerednum; a wrong pick moves scenenum to 5 first, so
                // this is reached only when the whole sequence was right.
                if (answerednum == level)
                {
                    CheckPanel.SetActive(false);
                    CollectPanel.SetActive(true);
                    TimerPanel.SetActive(true);
                    scenenum = 4;
                    passedtime = Time.time;
                    TimerSet(0);
                }
                break;
            case 4:
                if (Time.time - passedtime <= 1.0f)
                {
                    TimerSet(Time.time - passedtime);
                }
                else
                {
                    // level is raised before the texts below, so they show the upcoming round,
                    // e.g. level 2 gives "2nd" and "Remember 2 Colors".
                    level++;
                    CollectPanel.SetActive(false);
                    ExplainPanel.SetActive(true);
                    TimerPanel.SetActive(true);
                    scenenum = 1;
                    passedtime = Time.time;
                    TimerSet(0);
                    ENum.text = AddOrdinal(level);
                    ECNum.text = "Remember <size=150>" + level.ToString() + "</size> Colors";
                }
                break;
            case 5:
                break;
            case 6:
                // Uses the same factor 2.5 that BuOK applies to TC, so the label previews the
                // value TC will get.
                SPText.text = "Time per a Color : " + (SPSlider.value * 2.5).ToString("F2") + "s";
                break;
        }
    }
    /// <summary>
    /// Updates the countdown text and both fill images from the time left. The full time is 2 s in
    /// the explain phase, 1 s in the success phase, and TC otherwise. With TC 0.5 and elapsed 0.2,
    /// the text is "0.30" and the fill is 0.6.
    /// </summary>
    private void TimerSet(float elapsed)
    {
        float fulltime = TC;
        switch (scenenum)
        {
            case 1:
                fulltime = 2;
                break;
            case 4:
                fulltime = 1;
                break;
        }
        TimeTMPUGUI.text = (fulltime - elapsed).ToString("F2");
        TimerImage.fillAmount = (fulltime - elapsed) / fulltime;
        SubTimerImage.fillAmount = (fulltime - elapsed) / fulltime;
    }
    /// <summary>
    /// Starts the normal mode at round 1; the texts are set directly because level is already 1
    /// here.
    /// </summary>
    public void BuStart()
    {
        TitlePanel.SetActive(false);
        ExplainPanel.SetActive(true);
        TimerPanel.SetActive(true);
        scenenum = 1;
        ishor = false;
        passedtime = Time.time;
        TimerSet(0);
        ENum.text = "1st";
        ECNum.text = "Remember <size=150>1</size> Color";
    }
    /// <summary>
    /// Same as BuStart but with ishor on, which makes Update show horr and unmute ASAS during each
    /// explain phase and use the colorimagesH sprites.
    /// </summary>
    public void BuHorStart()
    {
        TitlePanel.SetActive(false);
        ExplainPanel.SetActive(true);
        TimerPanel.SetActive(true);
        scenenum = 1;
        ishor = true;
        passedtime = Time.time;
        TimerSet(0);
        ENum.text = "1st";
        ECNum.text = "Remember <size=150>1</size> Color";
    }
    /// <summary>
    /// Returns from the failure panel; level goes back to 1 so the next start begins a fresh run.
    /// </summary>
    public void BuBack()
    {
        TitlePanel.SetActive(true);
        IncollectPanel.SetActive(false);
        scenenum = 0;
        level = 1;
        if (ishor)
        {
            horr.SetActive(false);
            ASAS.mute = true;
        }
    }
    public void BuSettings()
    {
        TitlePanel.SetActive(false);
        SettingsPanel.SetActive(true);
        scenenum = 6;
    }
    public void BuOK()
    {
        // Rejects the settings when no toggle is on, because round setup picks from the enabled
        // colors.
        if (!System.Array.Exists(Ts, t => t.isOn)) return;
        TitlePanel.SetActive(true);
        SettingsPanel.SetActive(false);
        TC = SPSlider.value * 2.5f;
        for(int i = 0; i <= 7; i++)
        {
            colorable[i] = Ts[i].isOn;
        }
        scenenum = 0;
    }
    public void BuCheck(int num)
    {
        // num is the pressed color's index; it must match the next expected entry.
        if(colornums[answerednum] == num)
        {
            answerednum++;
        }
        else
        {
            CheckPanel.SetActive(false);
            IncollectPanel.SetActive(true);
            scenenum = 5;
            // The failed round is not counted, so reaching round 4 and failing shows 3.
            IPResult.text = "Result : <size=150>" + (level - 1).ToString() + "</size>colors";
        }
        // The background flash color follows the same index order as the color buttons. It runs on
        // a wrong pick as well.
        switch (num)
        {
            case 0:
                BackColor = Color.white;
                break;
            case 1:
                BackColor = Color.red;
                break;
            case 2:
                BackColor = Color.green;
                break;
            case 3:
                BackColor = Color.blue;
                break;
            case 4:
                BackColor = Color.cyan;
                break;
            case 5:
                BackColor = Color.magenta;
                break;
            case 6:
                BackColor = Color.yellow;
                break;
            case 7:
                BackColor = Color.black;
                break;
        }
        // The first correct pick recolors the existing child 0 that the cleanup kept. Later picks
        // add a new CPITEM copy, so the row grows left to right in answer order.
        if (answerednum == 1)
        {
            CPContect2.SetActive(true);
            CPQuestion.SetActive(false);
            CPContect2.transform.GetChild(0).GetComponent<Image>().color = BackColor;
        }
        else
        {
            Instantiate(CPITEM,CPContect2.transform).GetComponent<Image>().color = BackColor;
        }
        // Brightens the flash start by half white; Color addition is not clamped, and Update then
        // lerps from this value.
        BackColor += Color.white * 0.5f;
        colortime = Time.time;
    }
    /// <summary>
    /// Teens 11–13 (mod 100) take "th" before the last-digit rule, so 11 gives "11th", 22 gives
    /// "22nd", 113 gives "113th", and 0 or less gives the bare number.
    /// </summary>
    private string AddOrdinal(int num)
    {
        if (num <= 0) return num.ToString();

        switch (num % 100)
        {
            case 11:
            case 12:
            case 13:
                return num.ToString() + "th";
        }

        switch (num % 10)
        {
            case 1:
                return num.ToString() + "st";
            case 2:
                return num.ToString() + "nd";
            case 3:
                return num.ToString() + "rd";
            default:
                return num.ToString() + "th";
        }
    }
}
