/*
 * Runs one play session. Start loads the stored switches, shows the update board, sets up ads and
 * lays the opening tiles. Update adds a tile each time the camera rises past the next mark, and it
 * moves this object upward once a press starts the game. Update also shows the score screen once
 * arMires is set. Paspaudimas sets the statics prasidejogame, arMires and taskusk, and Start
 * resets them because statics survive the scene reload done by RestartTheGame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Visoscriptas : MonoBehaviour {

    public GameObject Key;

    public float[] ikspozicijos;

    float y, pozkeyY = -192.96f, greitisvaziavimoivirsu = 7.2f;

    int buvusipos;

    public GameObject maincanvas;

    /// <summary>
    /// Paspaudimas sets these flags. prasidejogame is set on the first press of a tile whose number
    /// is above 0. arMires is set when an unpressed tile falls more than 5 units below the camera.
    /// </summary>
    public static bool prasidejogame, arMires;

    public Text Taskai;
    public static int taskusk;

    public GameObject starttextonbbutton;
    public Text score;
    public Text highscore;

    int column;

    public GameObject Deadcanvas;

    public GameObject uicanvas;

    bool onetime, onetime2;

    public AudioClip deathsound;

    public GameObject MainMusicPlayer;

    public float MusicStartTime = 2f;

	public static bool AdOn { get; private set; }
	public static bool UpdOn { get; private set; }
	public static bool UpdOpt { get; private set; }
	public static string UpdSource { get; private set; }
    /// <summary>
    /// This is static, so it keeps counting across the scene reloads done in RestartTheGame.
    /// </summary>
    public static float counter = 1f;

	bool CanShowLentele;

    //Message canvas
    public GameObject MessageBoard;
    public GameObject IsejimoMyg;
	

    bool ShowIsejimoMyg = true;

    public void RestartTheGame()
    {
        SceneManager.LoadScene(0);
        // Counter starts at 1, so the first restart reaches 2 and may show an ad. After an ad is
        // shown the counter drops to 0, so the next ad needs two more restarts. If ads are off or
        // not ready, the counter keeps climbing and each later restart tries again.
        counter += 1f;
        if (counter >= 2f)
        {
            if (AdOn && AdsManager.Instance.IsVideoAdReady() == true)
            {
                AdsManager.Instance.ShowVideoAd();
                counter = 0f;
            }
        }
    }

    /// <summary>
    /// Runs every 3 seconds from game start, beginning at once, and adds 0.4 to the climb speed.
    /// From 7.2, about 20 calls (a minute) bring the speed just past 15, and the call after that
    /// sets it to exactly 15.
    /// </summary>
    void Greiciodidejimas()
    {
        if(greitisvaziavimoivirsu >= 15)
        {
            greitisvaziavimoivirsu = 15;
        }
        else
        {
            greitisvaziavimoivirsu += 0.4f;
        }
    }

    public void MessageButtonAction()
    {
        Application.OpenURL(UpdSource);
    }

    public void MessageCanvasExit()
    {
        MessageBoard.SetActive(false);
    }

    void Start () {
        // This must run first, because the board and exit button below depend on the UpdOn and
        // UpdOpt values saved by the last remote update.
        LoadSettings();

        if(UpdOn == true)
        {
            MessageBoard.SetActive(true);
            // While the update is not optional, the board is shown without its exit button.
            if(UpdOpt == false)
            {
                IsejimoMyg.SetActive(false);
            }
        }
        else
        {
            MessageBoard.SetActive(false);
        }
        
        AdsManager.Instance.Initialize(AdsProvider.UnityAds);
        prasidejogame = false;
        Deadcanvas.SetActive(false);
        taskusk = 0;
        arMires = false;
        // Five tiles are created up front.
        for(int i = 1; i < 6; i++)
        {
            sukurkplyta();
        }
		RemoteSettings.Updated += HandleRemoteUpdate;
    }

    /// <summary>
    /// RemoteSettings.Updated is a static event, so without this removal a destroyed scene instance
    /// would stay subscribed after each reload.
    /// </summary>
    void OnDestroy()
    {
        RemoteSettings.Updated -= HandleRemoteUpdate;
    }
    /// <summary>
    /// Places the next tile one row (127.1 units) above the last one. Its column is drawn from 0 to
    /// 3 and redrawn until it differs from the previous column, so ikspozicijos needs at least four
    /// entries. Column starts at 0, so the first tile never uses column 0. From -192.96, the first
    /// five tiles sit at -65.86, 61.24, 188.34, 315.44 and 442.54.
    /// </summary>
    void sukurkplyta()
    {
        buvusipos = column;
        while (column == buvusipos)
        {
            column = Random.Range(0, 4);
        }
        pozkeyY += 127.1f;
        GameObject naujakey = Instantiate(Key);
        naujakey.GetComponent<RectTransform>().anchoredPosition = new Vector3(ikspozicijos[column], pozkeyY, this.transform.position.z);
        // Passing false keeps local values, so the anchored position set above stays measured
        // within the canvas.
        naujakey.transform.SetParent(maincanvas.transform, false);
    }

    void Activatecanvas()
    {
        Deadcanvas.SetActive(true);
    }
	
    // Update is called once per frame
    void Update () {
        Taskai.text = "" + taskusk;
        if (arMires)
        {
            // Blocks raycasts on the whole play canvas, so no tile can be pressed after losing.
            maincanvas.GetComponent<CanvasGroup>().blocksRaycasts = false;
            Invoke("Activatecanvas",1);
            uicanvas.SetActive(false);
            // The music stops and the death sound plays only once. The score and best-score lines
            // below repeat every frame while arMires stays set.
            if(onetime == false)
            {
                onetime = true;
                MainMusicPlayer.GetComponent<AudioSource>().Stop();
                GetComponent<AudioSource>().PlayOneShot(deathsound);
            }
            score.text = "" + taskusk;
            // The best score is kept under "best", which reads as 0 before any save.
            if (taskusk > PlayerPrefs.GetInt("best"))
            {
                PlayerPrefs.SetInt("best", taskusk);
            }
            highscore.text = "" + PlayerPrefs.GetInt("best");
        }
        
        // Spawns at most one tile per frame whenever the camera passes y, which then moves up 2.45
        // units.
        if (Camera.main.transform.position.y > y)
        {
            y += 2.45f;
            sukurkplyta();
        }

        // onetime2 makes this run once per scene. It starts the repeating speed-up and resumes the
        // music from MusicStartTime.
        if(prasidejogame == true && onetime2 == false)
        {
            onetime2 = true;
            InvokeRepeating("Greiciodidejimas", 0, 3);
            MainMusicPlayer.GetComponent<AudioSource>().time = MusicStartTime;
            MainMusicPlayer.GetComponent<AudioSource>().Play();
        }

        if (prasidejogame == true && arMires == false)
        {
            // Speed is in units per second, so multiplying by the frame time keeps the climb
            // independent of frame rate.
            transform.Translate(Vector3.up * greitisvaziavimoivirsu* Time.deltaTime);
            starttextonbbutton.SetActive(false);
        }
    }

    private void LoadSettings()
    {
        // Each stored value falls back to the current static value, so values loaded earlier in
        // this run survive when a key is missing. UpdSource falls back to a fixed address only
        // when it is empty.
        AdOn = (PlayerPrefs.GetInt("AdOn", AdOn ? 1 : 0) == 1);
        UpdOn = (PlayerPrefs.GetInt("UpdOn", UpdOn ? 1 : 0) == 1);
        UpdOpt = (PlayerPrefs.GetInt("UpdOpt", UpdOpt ? 1 : 0) == 1);
        UpdSource = PlayerPrefs.GetString("UpdSource", string.IsNullOrEmpty(UpdSource) ? "https://play.google.com" : UpdSource);
    }

	private void HandleRemoteUpdate()
	{
		AdOn = RemoteSettings.GetBool("AdOn", true);
		UpdOn = RemoteSettings.GetBool("UpdOn", false);
		UpdOpt = RemoteSettings.GetBool("UpdOpt", false);
		UpdSource = RemoteSettings.GetString("UpdSource", "https://play.google.com");

		//Override with project specific values if any
		string productName = Application.productName;
		// The product name is cut at the first " - " and stripped of spaces, '!', '?', '&' and
		// '.'. For example, "Tap Keys! - Free" gives "TapKeys".
		int separatorIndex = productName.IndexOf(" - ", System.StringComparison.Ordinal);
		if (separatorIndex >= 0)
		{
			productName = productName.Substring(0, separatorIndex);
		}
		string projectName = productName.Replace(" ", string.Empty).Replace("!", string.Empty).Replace("?", string.Empty).Replace("&", string.Empty).Replace(".", string.Empty);

		// Project-specific keys override the global ones, and each one defaults to the global
		// value just read.
		AdOn = RemoteSettings.GetBool(string.Format("X.{0}.AdOn", projectName), AdOn);
		UpdOn = RemoteSettings.GetBool(string.Format("X.{0}.UpdOn", projectName), UpdOn);
		UpdOpt = RemoteSettings.GetBool(string.Format("X.{0}.UpdOpt", projectName), UpdOpt);
		UpdSource = RemoteSettings.GetString(string.Format("X.{0}.UpdSource", projectName), UpdSource);

		// Saved so that the next Start uses these values before any remote update arrives.
		// LoadSettings then reads them back into the statics.
		PlayerPrefs.SetInt("AdOn", AdOn ? 1 : 0);
		PlayerPrefs.SetInt("UpdOn", UpdOn ? 1 : 0);
		PlayerPrefs.SetInt("UpdOpt", UpdOpt ? 1 : 0);
		PlayerPrefs.SetString("UpdSource", UpdSource);
        LoadSettings();
		Debug.Log(AdOn);
		Debug.Log(UpdOn);
		Debug.Log(UpdOpt);
		Debug.Log(UpdSource);
	}
}
