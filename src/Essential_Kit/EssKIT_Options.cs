/*
 * Keeps the game's options menu (video, sound, language and key bindings) in step with engine
 * settings and with three strings stored in PlayerPrefs. Awake fills the language list and
 * snapshots the default bindings. It then reads the current engine state into the controls,
 * optionally overrides it from storage and writes it back. Start fills the resolution list. The UI
 * controls hold all option state: Save turns them into comma-separated strings, Load parses them
 * back in the same order, and Init pushes them into Screen, QualitySettings, AudioListener, audio
 * sources, fog renderers and the language manager. Clicking a generated binding row opens a popup,
 * and Update captures the next mouse button or key into that row and into the binding list.
 */
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Essential_Kit
{
    /// <summary>
    /// > Handle With Care
    /// </summary>
    public class EssKIT_Options: MonoBehaviour
    { 
        /// <summary>
        /// Every method reads and writes option state through the controls held here rather than
        /// through separate fields.
        /// </summary>
        [Tooltip("Main options manager")][Header("Options Manager")][Space(5)]      public MENU_Options Options;
        /// <summary>
        /// Save, Load and ClearRegister all use these same three PlayerPrefs key names.
        /// </summary>
        [Tooltip("Customize & Edit registry headers for each category")][Space(5)] public RegistryKeys_Manager RegistryManager;
        /// <summary>
        /// Its selected index is the language index passed to LANG_LoadLanguage, and Save stores it
        /// as the ninth video value.
        /// </summary>
        public Dropdown LANG_Language;
        public Toggle LANG_Subtitles;
        /// <summary>
        /// Found once in Awake; Init also reads a GameManager from the same GameObject.
        /// </summary>
        LanguageManager lang;
        /// <summary>
        /// Copy of the music slider value, refreshed by Load, RevertToOriginal,
        /// RecognizeCurrentSettings and Init.
        /// </summary>
        public float MAX_MusicVolume;
        /// <summary>
        /// Each renderer's _Downsample is read into the clouds dropdown and written back by Init.
        /// </summary>
        public FogVolumeRenderer[] FogRender;

        /// <summary>
        /// Set by Internal_OPTIONS_InitKeyboardButton and cleared by Update once an input is
        /// captured; while it is true, TargetButton is the value button of the row being rebound.
        /// </summary>
        bool AttemptToChangeKeyboard;
        Button TargetButton;

        public void Awake()
        {
            // The loop below dereferences this result, so the scene needs a LanguageManager.
            lang = (LanguageManager)FindObjectOfType(typeof(LanguageManager));


            // Option i is built from LanguageFiles[i], so the dropdown value doubles as the
            // language index.
            LANG_Language.options.Clear();
            for(int i = 0; i < lang.LanguageFiles.Length; i++)
            {
                LANG_Language.options.Add(new Dropdown.OptionData() { text = lang.LanguageFiles[i].name});
            }

            if(Options.Keyboard.Keys.Count > 0)
            {
                foreach(MENU_Options.OPTIONS_Keyboard._Keys k in Options.Keyboard.Keys)
                {
                    // New _Keys objects are made because the entries in Keys are changed in place
                    // by rebinding and by Load; adding k itself would let the snapshot follow
                    // those changes, and RevertToOriginal would restore nothing. Category is not
                    // copied, and RevertToOriginal reads only Name and Key.
                    MENU_Options.OPTIONS_Keyboard._Keys a = new MENU_Options.OPTIONS_Keyboard._Keys();
                    a.Name = k.Name;
                    a.Key = k.Key;
                    a.Description = k.Description;
                    Options.Keyboard.OriginalKeys.Add(a);
                }
            }

            // The order matters. Every control first gets the engine's value, so anything Load
            // can't parse keeps it. The rows are built after Load so they show loaded bindings,
            // and Save then stores whatever the controls hold, including values left behind by a
            // failed load.
            Action__OPTIONS_RecognizeCurrentSettings(); //First of all read current settings

            if(Options.LoadOptionsAfterStart) //Then, load options (if desired)
            {
                Action__OPTIONS_Load();
            }

            Internal_OPTIONS_SetUpKeyboard();

            if(Options.RegisterOptionsAfterStart)
            {
                Action__OPTIONS_Save();
            }

            // Uses the dropdown value, which Load may have restored above.
            lang.LANG_LoadLanguage(LANG_Language.value);
        }

        public void Start()
        {
            // Zero is treated as unset and replaced by full volume, unless the music slider is at zero
            // too.
            if(MAX_MusicVolume == 0 && Options.Sounds.OPT_MusicVolume.value != 0)
            {
                MAX_MusicVolume = 1;
            }

            if (!Options.InitResolutionOptionsAfterStart)
                return;

            // The index counts entries before the first match. For a 1920x1080 screen the loop
            // stops counting at 5. For 1366x768 nothing matches, so the index ends at 8, and the
            // entry appended below also lands at position 8; the value points at the current
            // resolution either way.
            Options.Video.OPT_Resolution.options.Clear();
            bool ResExist = false;
            int index = 0;
            foreach(string ResString in Options.Video.OPT_Resolution_KnownResolutions)
            {
                Options.Video.OPT_Resolution.options.Add(new Dropdown.OptionData(ResString));
                // A known resolution is selected only when its text is exactly "WxH" as built
                // here.
                if(Screen.width + "x" + Screen.height == ResString)
                {
                    ResExist = true;
                }
                if (!ResExist)
                    index++;
            }
            
            if(!ResExist)
            {
                Options.Video.OPT_Resolution.options.Add(new Dropdown.OptionData(Screen.width + "x" + Screen.height));
            }
            Options.Video.OPT_Resolution.captionText.text = Screen.width + "x" + Screen.height;
            // Start runs after Awake, so this replaces any resolution index that Load restored
            // with the current screen's index.
            Options.Video.OPT_Resolution.value = index;
        }

        private void Update()
        {
            // Runs every frame while a rebind is pending, and the first branch that fires wins:
            // mouse buttons first, then named keys, then typed characters.
            if (AttemptToChangeKeyboard)
            {
                if(Input.GetMouseButtonDown(0))
                {
                    // SetUpKeyboard named this Text object after the binding, so its name
                    // identifies the entry to update. Every branch then hides the popup and ends
                    // the capture.
                    TargetButton.GetComponentInChildren<Text>().text = "mouse 0";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if (Input.GetMouseButtonDown(1))
                {
                    TargetButton.GetComponentInChildren<Text>().text = "mouse 1";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if (Input.GetMouseButtonDown(2))
                {
                    TargetButton.GetComponentInChildren<Text>().text = "mouse 2";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if(Input.GetKeyDown(KeyCode.LeftControl))
                {
                    TargetButton.GetComponentInChildren<Text>().text = "left ctrl";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if (Input.GetKeyDown(KeyCode.LeftAlt))
                {
                    TargetButton.GetComponentInChildren<Text>().text = "left alt";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if (Input.GetKeyDown(KeyCode.LeftShift))
                {
                    TargetButton.GetComponentInChildren<Text>().text = "left shift";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if (Input.GetKeyDown(KeyCode.RightControl))
                {
                    TargetButton.GetComponentInChildren<Text>().text = "right ctrl";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if (Input.GetKeyDown(KeyCode.RightAlt))
                {
                    TargetButton.GetComponentInChildren<Text>().text = "right alt";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if (Input.GetKeyDown(KeyCode.RightShift))
                {
                    TargetButton.GetComponentInChildren<Text>().text = "right shift";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if (Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    TargetButton.GetComponentInChildren<Text>().text = "enter";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if (Input.GetKeyDown(KeyCode.Return))
                {
                    TargetButton.GetComponentInChildren<Text>().text = "return";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if (Input.GetKeyDown(KeyCode.Backspace)) //backspace
                {
                    TargetButton.GetComponentInChildren<Text>().text = "backspace";
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
                else if(Input.anyKey)
                {
                    switch (Input.inputString)
                    {
                        case " ":
                            // Stored as "space", the same form the default Jump binding uses.
                            TargetButton.GetComponentInChildren<Text>().text = "space";
                            break;
                        // A key that types nothing (an arrow or function key) binds nothing; the
                        // popup keeps waiting.
                        case "":
                            return;
                        default:
                            // Stores the typed text as it is, for example "w".
                            TargetButton.GetComponentInChildren<Text>().text = Input.inputString;
                            break;
                    }
                    Internal_OPTIONS_RefreshKeyboard(TargetButton.GetComponentInChildren<Text>().name, TargetButton.GetComponentInChildren<Text>().text);
                    TargetButton = null;
                    Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(false);
                    AttemptToChangeKeyboard = false;
                }
            }
        }

        //Simple, load function
        public void Action__OPTIONS_Load()
        {
                // The whole parse sits in one try, so the first value that fails stops it and
                // earlier assignments stay. When nothing has been stored yet, GetString returns an
                // empty string and parsing the first video value throws, so the controls keep what
                // RecognizeCurrentSettings set.
                try
                { 
                    string[] VideoBuffer = PlayerPrefs.GetString(RegistryManager.VideoSettings).Split(','); //Video

                    string[] SoundBuffer = PlayerPrefs.GetString(RegistryManager.SoundSettings).Split(','); //Sound

                    string[] KeyboardBuffer = PlayerPrefs.GetString(RegistryManager.KeyboardSettings).Split(','); //Keyboard

                    // Indices 0 to 9 follow the order Save writes; a string with fewer values
                    // throws at the first missing index and lands in the catch.
                    if (VideoBuffer.Length > 0)
                    {
                        // bool.Parse accepts the "True" and "False" that Save writes, ignoring
                        // case.
                        Options.Video.OPT_FullScreen.isOn = bool.Parse(VideoBuffer[0]);
                        Options.Video.OPT_Resolution.value = int.Parse(VideoBuffer[1]);
                        Options.Video.OPT_QualitySettings.value = int.Parse(VideoBuffer[2]);
                        Options.Video.OPT_Shadows.isOn = bool.Parse(VideoBuffer[3]);
                        Options.Video.OPT_Antialiasing.value = int.Parse(VideoBuffer[4]);
                        Options.Video.OPT_Vsync.isOn = bool.Parse(VideoBuffer[5]);
                        Options.Video.OPT_PixelLightCount.value = int.Parse(VideoBuffer[6]);
                        Options.Video.OPT_CloudsQuality.value = int.Parse(VideoBuffer[7]);
                        LANG_Language.value = int.Parse(VideoBuffer[8]);
                        // Redraws the caption so it matches the restored language index.
                        LANG_Language.RefreshShownValue();
                        LANG_Subtitles.isOn = bool.Parse(VideoBuffer[9]);
                    }
                    else
                    {
                        Action__OPTIONS_RecognizeCurrentSettings();
                        return;
                    }

                    // InvariantCulture matches Save, so the decimal separator is always '.', as in
                    // "1,0.5,1"; a culture that uses a decimal comma would collide with the field
                    // separator.
                    Options.Sounds.OPT_MasterVolume.value = float.Parse(SoundBuffer[0], CultureInfo.InvariantCulture);
                    Options.Sounds.OPT_MusicVolume.value = float.Parse(SoundBuffer[1], CultureInfo.InvariantCulture);
                    Options.Sounds.OPT_SoundVolume.value = float.Parse(SoundBuffer[2], CultureInfo.InvariantCulture);
                    MAX_MusicVolume = Options.Sounds.OPT_MusicVolume.value;


                    // Entries are matched by position: the i-th stored entry applies only when its
                    // name equals the i-th binding's name, so a reordered binding list keeps its
                    // current keys where names differ.
                    if (KeyboardBuffer.Length > 0)
                    {
                        int indexx = 0;
                        foreach (MENU_Options.OPTIONS_Keyboard._Keys key in Options.Keyboard.Keys)
                        {
                            string _B = KeyboardBuffer[indexx];

                            // The name is the text before the first '='; an entry with no '='
                            // makes IndexOf return -1, and Substring then throws into the catch.
                            string _C = _B.Substring(0, _B.IndexOf('='));

                            if (key.Name == _C)
                            {
                                // Takes everything after the first '='. For "Jump=space", _C is
                                // "Jump" (4 characters) and Substring(5, 5) gives "space".
                                key.Key = _B.Substring(_C.Length + 1, _B.Length - _C.Length - 1);
                            }
                            // The loop runs once per binding, so Save's trailing comma leaves an
                            // empty last element it doesn't reach while the count matches. If more
                            // bindings exist than were stored, the loop reaches that element or
                            // runs past the array and throws into the catch.
                            indexx++;
                        }
                    }
                }
                catch
                {
                    // Controls keep whatever was assigned before the failure.
                    Debug.Log("Options loaded incorrectly... Refreshing.");
                    return;
                }
        }

        //Simple, save function
        public void Action__OPTIONS_Save()
        {
            StringBuilder SSettings = new StringBuilder();
            // The field order must match the indices Load reads, for example
            // "True,5,2,True,1,False,2,1,0,True".
            SSettings.Append(Options.Video.OPT_FullScreen.isOn.ToString() + "," +
                             Options.Video.OPT_Resolution.value + "," +
                             Options.Video.OPT_QualitySettings.value + "," +
                             Options.Video.OPT_Shadows.isOn.ToString() + "," +
                             Options.Video.OPT_Antialiasing.value + "," +
                             Options.Video.OPT_Vsync.isOn.ToString() + "," +
                             Options.Video.OPT_PixelLightCount.value + "," +
                             Options.Video.OPT_CloudsQuality.value + "," +
                             LANG_Language.value + "," +
                             LANG_Subtitles.isOn);
            StringBuilder SSoundSettings = new StringBuilder();
            // Invariant formatting keeps the comma free for separating the three volumes.
            SSoundSettings.Append(Options.Sounds.OPT_MasterVolume.value.ToString(CultureInfo.InvariantCulture) + "," + 
                                  Options.Sounds.OPT_MusicVolume.value.ToString(CultureInfo.InvariantCulture) + "," + 
                                  Options.Sounds.OPT_SoundVolume.value.ToString(CultureInfo.InvariantCulture));
            StringBuilder SSKeyboardSettings = new StringBuilder();
            if(Options.Keyboard.Keys.Count > 0)
            {
                foreach (MENU_Options.OPTIONS_Keyboard._Keys key in Options.Keyboard.Keys)
                {
                    // Every entry ends with a comma, as in
                    // "Forward=w,Right=d,Back=s,Left=a,Jump=space,"; with no bindings the stored
                    // string is empty.
                    SSKeyboardSettings.Append(key.Name + "=" + key.Key + ",");
                }
            }

            //Register it!
            PlayerPrefs.SetString(RegistryManager.VideoSettings, SSettings.ToString());
            PlayerPrefs.SetString(RegistryManager.SoundSettings, SSoundSettings.ToString());
            PlayerPrefs.SetString(RegistryManager.KeyboardSettings, SSKeyboardSettings.ToString());
        }

        //Clear register
        public void Action__OPTIONS_ClearRegister()
        {
            // Only the stored strings go; controls and engine settings stay as they are, and the
            // next Load finds empty strings and ends in its catch.
            PlayerPrefs.DeleteKey(RegistryManager.VideoSettings);
            PlayerPrefs.DeleteKey(RegistryManager.SoundSettings);
            PlayerPrefs.DeleteKey(RegistryManager.KeyboardSettings);
        }

        /// <summary>
        /// Resets the controls to fixed values without applying or storing them; Init applies and
        /// Save stores. The resolution index is left alone and only the caption is set to the
        /// current screen, and Init reads that caption, so the resolution doesn't change.
        /// </summary>
        public void Action__OPTIONS_RevertToOriginal()
        {
            Options.Video.OPT_FullScreen.isOn = true;
            Options.Video.OPT_QualitySettings.value = 0;
            Options.Video.OPT_Shadows.isOn = true;
            Options.Video.OPT_Antialiasing.value = 0;
            Options.Video.OPT_Vsync.isOn = true;
            Options.Video.OPT_PixelLightCount.value = 0;
            Options.Video.OPT_CloudsQuality.value = 1;
            LANG_Language.value = 0;
            LANG_Subtitles.isOn = true;

            Options.Sounds.OPT_MasterVolume.value = 1;
            Options.Sounds.OPT_MusicVolume.value = 1;
            Options.Sounds.OPT_SoundVolume.value = 1;
            MAX_MusicVolume = Options.Sounds.OPT_MusicVolume.value;


            Options.Video.OPT_Resolution.captionText.text = Screen.width + "x" + Screen.height;

            // Pairs entries by position and copies a key only where the names agree; OriginalKeys
            // was filled in Awake in the same order and with the same count.
            for (int k = 0; k < Options.Keyboard.Keys.Count; k++)
            {
                if (Options.Keyboard.Keys[k].Name == Options.Keyboard.OriginalKeys[k].Name)
                {
                    Options.Keyboard.Keys[k].Key = Options.Keyboard.OriginalKeys[k].Key;
                }
            }
            // Rebuilds the rows so their buttons show the restored keys.
            Internal_OPTIONS_SetUpKeyboard();
        }

        //In case of errors or just to update, get current settings of game
        public void Action__OPTIONS_RecognizeCurrentSettings()
        {
            // Copies the live engine state into the controls; Awake runs it first, and Load's else
            // branch runs it again.
            Options.Video.OPT_FullScreen.isOn = Screen.fullScreen;
            Options.Video.OPT_QualitySettings.value = QualitySettings.GetQualityLevel();
            if(QualitySettings.shadows == ShadowQuality.Disable)
            {
                Options.Video.OPT_Shadows.isOn = false;
            }
            else
            {
                Options.Video.OPT_Shadows.isOn = true;
            }
            // Sample counts 0, 2, 4 and 8 map to indices 0 to 3, the inverse of Init; any other
            // count leaves the dropdown unchanged.
            if(QualitySettings.antiAliasing == 0)
            {
                Options.Video.OPT_Antialiasing.value = 0;
            }
            else if(QualitySettings.antiAliasing == 2)
            {
                Options.Video.OPT_Antialiasing.value = 1;
            }
            else if (QualitySettings.antiAliasing == 4)
            {
                Options.Video.OPT_Antialiasing.value = 2;
            }
            else if(QualitySettings.antiAliasing == 8)
            {
                Options.Video.OPT_Antialiasing.value = 3;
            }

            if(QualitySettings.vSyncCount > 0)
            {
                Options.Video.OPT_Vsync.isOn = true;
            }
            else
            {
                Options.Video.OPT_Vsync.isOn = false;
            }

            // A fixed index, not read from the engine.
            Options.Video.OPT_PixelLightCount.value = 2;

            foreach(FogVolumeRenderer F in FogRender)
            {
                // Each renderer overwrites the value, so the last one in the array wins; an empty
                // array leaves the dropdown unchanged.
                Options.Video.OPT_CloudsQuality.value = F._Downsample;
            }
            
            Options.Sounds.OPT_MasterVolume.value = AudioListener.volume;
            // Music and sound have no single engine value to read, so they reset to full volume.
            Options.Sounds.OPT_MusicVolume.value = 1;
            Options.Sounds.OPT_SoundVolume.value = 1;
            MAX_MusicVolume = Options.Sounds.OPT_MusicVolume.value;

            // Only the caption is set, and Init reads the resolution from the caption.
            Options.Video.OPT_Resolution.captionText.text = Screen.width + "x" + Screen.height;
        }

        //Initialize options
        public void Action__OPTIONS_Init()
        {
            // A caption such as "1920x1080" splits into 1920 and 1080; a caption without 'x' or
            // with non-digits throws. The dropdown's value is not used here.
            int _RW = int.Parse(Options.Video.OPT_Resolution.captionText.text.Split('x')[0].ToString());
            int _RH = int.Parse(Options.Video.OPT_Resolution.captionText.text.Split('x')[1].ToString());

            Screen.SetResolution(_RW,_RH, Options.Video.OPT_FullScreen.isOn);
            QualitySettings.SetQualityLevel(Options.Video.OPT_QualitySettings.value);

            //Load new language
            lang.LANG_LoadLanguage(LANG_Language.value);
            lang.UseSubtitles = LANG_Subtitles.isOn;
            // Needs a GameManager on the LanguageManager's GameObject; VR_Mode picks which
            // subtitle object is shown or hidden.
            if (lang.GetComponent<GameManager>().VR_Mode)
            {
                lang.GetComponent<GameManager>().SubtitlesVR.gameObject.SetActive(lang.UseSubtitles);
            }
            else
            {
                lang.GetComponent<GameManager>().Subtitles.gameObject.SetActive(lang.UseSubtitles);
            }




            if (Options.Video.OPT_Shadows.isOn == true)
            {
                QualitySettings.shadows = ShadowQuality.All;
            }
            else
            {
                QualitySettings.shadows = ShadowQuality.Disable;
            }

            // The inverse of RecognizeCurrentSettings: index 1 gives 2 samples, 2 gives 4 and 3
            // gives 8.
            if(Options.Video.OPT_Antialiasing.value == 0)
            {
                QualitySettings.antiAliasing = 0;
            }
            else if (Options.Video.OPT_Antialiasing.value == 1)
            {
                QualitySettings.antiAliasing = 2;
            }
            else if (Options.Video.OPT_Antialiasing.value == 2)
            {
                QualitySettings.antiAliasing = 4;
            }
            else if (Options.Video.OPT_Antialiasing.value == 3)
            {
                QualitySettings.antiAliasing = 8;
            }


            if (Options.Video.OPT_Vsync.isOn == true)
            {
                QualitySettings.vSyncCount = 1;
            }
            else
            {
                QualitySettings.vSyncCount = 0;
            }

            foreach (FogVolumeRenderer F in FogRender)
            {
                // The dropdown index is written as the downsample value itself, the same number
                // RecognizeCurrentSettings reads.
                F._Downsample = Options.Video.OPT_CloudsQuality.value;
            }

            // Parses the shown option label, so every pixel light option must be labelled with an
            // integer.
            QualitySettings.pixelLightCount = int.Parse(Options.Video.OPT_PixelLightCount.captionText.text);


            // The master volume scales everything through the listener, while the music and sound
            // sliders set each listed source's own volume.
            AudioListener.volume = Options.Sounds.OPT_MasterVolume.value;
            if (Options.Sounds.OPT_MusicSource.Length > 0)
            {
                foreach (AudioSource M in Options.Sounds.OPT_MusicSource)
                {
                    M.volume = Options.Sounds.OPT_MusicVolume.value;
                }
            }
            if (Options.Sounds.OPT_SoundSource.Length > 0)
            {
                foreach (AudioSource S in Options.Sounds.OPT_SoundSource)
                {
                    S.volume = Options.Sounds.OPT_SoundVolume.value;
                }
            }
            MAX_MusicVolume = Options.Sounds.OPT_MusicVolume.value;
        }

        //Refresh controls of movement
        public void Action__OPTIONS_UpdateEssentialsInScene()
        {
            // Finds every active EssKIT_Movement and asks each to refresh its controls; call this
            // after bindings change.
            EssKIT_Movement[] M = (EssKIT_Movement[])FindObjectsOfType(typeof(EssKIT_Movement));

            foreach(EssKIT_Movement Mm in M)
            {
                    Mm.Action__RefreshControls();
            }
        }

        //Trigger key init
        void Internal_OPTIONS_InitKeyboardButton(Button SelfButton)
        {
            // Opens the popup and arms Update, which writes the next captured input into this
            // button's row.
            Options.Keyboard.CurrentlyChangingKeyHolder.SetActive(true); //Init keyboard change popup
            TargetButton = SelfButton;
            AttemptToChangeKeyboard = true;
        }

        //Will handle keyboard options refresh
        void Internal_OPTIONS_SetUpKeyboard()
        {
            // Destroy is deferred to the end of the frame, so childCount and the child indices
            // stay stable during this loop and every old row is removed.
            for (int i = 0; i < Options.Keyboard.KeysContent.transform.childCount; i++)
                Destroy(Options.Keyboard.KeysContent.transform.GetChild(i).gameObject);

            foreach (MENU_Options.OPTIONS_Keyboard._Keys Key in Options.Keyboard.Keys) //Recall options
            {
                // The prefab needs children named "Name", "Value" (holding a Button and a Text)
                // and "Desc"; Find returns null for a missing one.
                GameObject newKey = Instantiate(Options.Keyboard.KeyPrefabButton, Options.Keyboard.KeysContent.transform);
                newKey.transform.localScale = Vector3.one;
                newKey.transform.localPosition = Vector3.zero;
                newKey.transform.localRotation = Quaternion.identity;
                newKey.transform.Find("Name").GetComponent<Text>().text = Key.Name;
                newKey.transform.Find("Value").GetComponentInChildren<Text>().text = Key.Key;
                // Renaming the Text to the binding name links the row to its entry; Update passes
                // this name to Internal_OPTIONS_RefreshKeyboard.
                newKey.transform.Find("Value").GetComponentInChildren<Text>().name = Key.Name;
                newKey.transform.Find("Desc").GetComponent<Text>().text = Key.Description;
                // newKey is declared inside the loop, so each listener captures its own row.
                newKey.transform.Find("Value").GetComponent<Button>().onClick.AddListener(() => Internal_OPTIONS_InitKeyboardButton(newKey.transform.Find("Value").GetComponent<Button>()));
            }
        }

        //Will handle keyboard options refresh
        void Internal_OPTIONS_RefreshKeyboard(string EntryName, string EntryKey)
        {
            // The first entry with a matching name is updated, and the method returns at once; the
            // row already shows the new text set by Update. The rebuild below runs only when no
            // name matches.
            foreach (MENU_Options.OPTIONS_Keyboard._Keys Key in Options.Keyboard.Keys) //Recall options
            {
                if (Key.Name == EntryName)
                {
                    Key.Key = EntryKey;
                    return;
                }
            }
            Internal_OPTIONS_SetUpKeyboard();
        }
        
        //You should use this in order to get targeted key
        public string Action__OPTIONS_GetKey(string KeyName)
        {
            // Linear search that returns the first match; an unknown name gives "a".
            foreach (MENU_Options.OPTIONS_Keyboard._Keys Key in Options.Keyboard.Keys) //Recall options
            {
                if(Key.Name == KeyName)
                {
                    return Key.Key;
                }
            }
            return "a";
        }

        //You should use this in order to get keys from category
        public string[] Action__OPTIONS_GetKeysFromCategory(string CategoryName, GetKeyCategoryOptions ReturnOptions)
        {
            // Returns matches in list order, comparing Category exactly, and an empty array if
            // none match. For "Movement" with ReturnBoth the first item is "Forward=w".
            List<string> Keys = new List<string>();
            foreach (MENU_Options.OPTIONS_Keyboard._Keys Key in Options.Keyboard.Keys) //Recall options
            {
                if (Key.Category == CategoryName)
                {
                    switch (ReturnOptions)
                    {
                        case GetKeyCategoryOptions.ReturnBoth:
                            Keys.Add(Key.Name + "=" + Key.Key);
                            break;
                        case GetKeyCategoryOptions.ReturnJustKey:
                            Keys.Add(Key.Key);
                            break;
                        case GetKeyCategoryOptions.ReturnJustName:
                            Keys.Add(Key.Name);
                            break;
                    }
                }
            }
            return Keys.ToArray();
        }

        //In order to make them more secure, you also get proper keys with registered keys if there is any..
        public static string Action__OPTIONS_GetKey(string KeyName, string[] KeyFormatEntry)
        {
            // Parses "Name=Key" strings in the form Save writes. For "Jump" and the entries
            // "Forward=w" and "Jump=space" it returns "space".
            if (KeyFormatEntry.Length > 0)
            {
                foreach (string includes in KeyFormatEntry)
                {
                    try
                    {
                        string _C = includes.Substring(0, includes.IndexOf('='));

                        if (KeyName == _C)
                        {
                            return includes.Substring(_C.Length + 1, includes.Length - _C.Length - 1);
                        }
                    }
                    catch
                    {
                        // An entry without '=' throws in Substring, and this returns an empty
                        // string at once without checking later entries.
                        return string.Empty;
                    }
                }
            }
            // An empty array or no matching name also gives an empty string.
            return string.Empty;
        }



        [System.Serializable] public class MENU_Options
        {
            public OPTIONS_Video Video;
            public OPTIONS_Sound Sounds;
            public OPTIONS_Keyboard Keyboard;
            /// <summary>
            /// Awake reads the load and register flags, and Start reads the resolution flag.
            /// </summary>
            [Tooltip("Load & Initialize options after game startup")] public bool LoadOptionsAfterStart = true; 
            [Tooltip("Load 'known resolutions' into resolution dropdown")] public bool InitResolutionOptionsAfterStart = true;
            [Tooltip("Register options after start")] public bool RegisterOptionsAfterStart = true;

            [System.Serializable] public class OPTIONS_Video
            {
                public Toggle OPT_FullScreen;
                public Dropdown OPT_Resolution;
                /// <summary>
                /// An entry can only be selected in Start if it uses the same "WxH" form that Start
                /// builds from Screen.
                /// </summary>
                public string[] OPT_Resolution_KnownResolutions = new string[]
                {
                    "800x600",
                    "1024x768",
                    "1280x768",
                    "1280x1024",
                    "1680x1050",
                    "1920x1080",
                    "2048x1080",
                    "4096x2160"
                };
                public Dropdown OPT_QualitySettings;
                public Toggle OPT_Shadows;
                public Dropdown OPT_Antialiasing;
                public Toggle OPT_Vsync;
                public Dropdown OPT_PixelLightCount;
                public Dropdown OPT_CloudsQuality;
            }
            [System.Serializable] public class OPTIONS_Sound
            {
                public Slider OPT_MasterVolume;
                public Slider OPT_MusicVolume;
                public AudioSource[] OPT_MusicSource;
                public Slider OPT_SoundVolume;
                public AudioSource[] OPT_SoundSource;
            }
            [System.Serializable] public class OPTIONS_Keyboard
            {
                public GameObject KeyPrefabButton;
                public RectTransform KeysContent;
                [Space(10)] public GameObject CurrentlyChangingKeyHolder;
                /// <summary>
                /// Default bindings; Names are the lookup keys for Action__OPTIONS_GetKey,
                /// Internal_OPTIONS_RefreshKeyboard and Load, and the stored order must match this
                /// list's order.
                /// </summary>
                [Header("Customize Input Keybinding")] public List<_Keys> Keys = new List<_Keys>()
                {
                    new _Keys()
                    {
                        Name = "Forward",
                        Key = "w",
                        Category = "Movement",
                        Description = "Forward motion"
                    },
                    new _Keys()
                    {
                        Name = "Right",
                        Key = "d",
                        Category = "Movement",
                        Description = "Right motion"
                    },
                     new _Keys()
                    {
                        Name = "Back",
                        Key = "s",
                        Category = "Movement",
                        Description = "Back motion"
                    },
                    new _Keys()
                    {
                        Name = "Left",
                        Key = "a",
                        Category = "Movement",
                        Description = "Left motion"
                    },
                    new _Keys()
                    {
                        Name = "Jump",
                        Key = "space",
                        Category = "Movement",
                        Description = "Jump motion"
                    }
                };
                /// <summary>
                /// Filled in Awake with copies of Keys and read by RevertToOriginal.
                /// </summary>
                [HideInInspector]
                public List<_Keys> OriginalKeys = new List<_Keys>();


                [System.Serializable] public class _Keys
                {
                    [Tooltip("Representative Key Name [Example: Jump, Shot...]")] public string Name;
                    [Tooltip("Representative Key Char [Example: a, b, c...]")] public string Key;
                    [Tooltip("Optional Description [example: Basics of jumping...]")] public string Description;
                    [Tooltip("Optional Category [example: Movement, Action...]")] public string Category;
                }
            }
        }

        /// <summary>
        /// The PlayerPrefs key names under which the video, sound and keyboard strings are stored.
        /// </summary>
        [System.Serializable] public class RegistryKeys_Manager
        {
            public string VideoSettings = "GAME.VideoSettings";
            public string SoundSettings = "GAME.SoundSettings";
            public string KeyboardSettings = "GAME.KeyboardSettings";
        }
        /// <summary>
        /// Picks the format of each item Action__OPTIONS_GetKeysFromCategory returns: "Name=Key",
        /// the key alone, or the name alone.
        /// </summary>
        public enum GetKeyCategoryOptions
        {
            ReturnBoth,
            ReturnJustKey,
            ReturnJustName
        }
    }
}
