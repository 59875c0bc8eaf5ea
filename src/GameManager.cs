/*
 * Acts as the single scene controller for a Unity game. It switches the world between free
 * exploration, mini-games, comics, cutscenes, dialogs and splash screens, and saves or restores
 * progress and settings as binary files in Application.persistentDataPath. Most switches go
 * through Fade, so the real change runs while the screen is fully covered. Pending callbacks wait
 * in callBackData and each is taken out before it is invoked once. gameStateData records the
 * current state and its name; GatherData saves it, and LoadGame uses it to rebuild the same state.
 * Awake publishes the instance for Get; Start then loads settings before the save, because
 * restoring the save reads the settings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;
using ZENLALIO.MiniGames;

public class GameManager : MonoBehaviour {
    public string version;
    /// <summary>
    /// Only AutoSave checks this flag; direct SaveGame calls such as the one in NewSave always
    /// write.
    /// </summary>
    public bool AUTOSAVE = true;
    /// <summary>
    /// When set and no save exists, Start spawns Sevan at the "SevanStartPosition" mark and shows
    /// the game UI. It returns at once, so menus, music start and the second mute block are
    /// skipped.
    /// </summary>
    public bool DEVELOPER_LAUNCH;
    public bool DEVELOPER_MENU;
    public bool TELEPORT;
    /// <summary>
    /// Picks a 30 or 60 target frame rate for exploration; Awake applies it and CurrentMiniGameEnd
    /// applies it again.
    /// </summary>
    public bool FPS_LOCK_30;
    /// <summary>
    /// Same choice for mini-games, applied by StartMiniGame right after the prefab is instantiated.
    /// </summary>
    public bool FPS_LOCK_30_MG;
    /// <summary>
    /// Turns music and sound off in settings and disables the AudioListener; ActivateGame and
    /// CurrentMiniGameEnd check it before enabling the listener again.
    /// </summary>
    public bool FORCE_MUTE;
    public string comicsURL;

    #region FIELDS
    /// <summary>
    /// Mirrors Time.timeScale: PauseGame sets it with timescale 0, ResumeGame clears it with
    /// timescale 1.
    /// </summary>
    public bool isPaused;
    #endregion FIELDS

    #region REFERENCES
    public GameObject Cam;
    public RectTransform canvas;
    public Transform cutScene;
    public Transform comic;
    public Transform dialog;
    public Transform fader;

    public GameObject currentMiniGame;

    /// <summary>
    /// The location instance shown now, of either type; StartLocation replaces or destroys it.
    /// </summary>
    public Location currentLocation;
    /// <summary>
    /// The last Main-type location. It is kept alive but inactive while a Secondary location is
    /// shown, so going back to it needs no new instance.
    /// </summary>
    public Location currentMainLocation;

    #region DATA
    /// <summary>
    /// Holds the state kind, its name, the location name, the dialog snapshot and the target marks;
    /// saves store this object as it is.
    /// </summary>
    public GameStateData gameStateData;
    /// <summary>
    /// Holds at most one pending callback per kind (mini-game, comic, cutscene, dialog, splash); a
    /// new Open call of the same kind overwrites the old one.
    /// </summary>
    public CallBackData callBackData;

    public Settings settings;
    /// <summary>
    /// Set in Awake and returned by Get; a later GameManager's Awake would overwrite it.
    /// </summary>
    static GameManager current;
    public Player.Data playerData;
    #endregion DATA

    /// <summary>
    /// Tracks Fade's progress; the OnFade value means the screen is fully covered.
    /// </summary>
    public FadeState fadeState;
    public Splash[] splashes;
    public Transform splashUI;
    public Mark[] marks;

    public Transform mainMenu;
    public Transform mainMenuFL;
    public Transform mainMenu_settings;
    public Transform diary;
    public Transform ui;
    public Transform settings_ui;
    public Transform lang_select;

    public Transform mgConfScr;
    public Transform mgConfScr_cb;

    public DiaryNotification diaryNotification;

    /// <summary>
    /// Location prefabs that GetLocation searches by locationName.
    /// </summary>
    public GameObject[] locations;

    #region TARGET MARKS
    public Pointer playerTargetMark;
    public GameObject targetMarkSample;

    public GameObject devMenu;
    /// <summary>
    /// Pooled instances of targetMarkSample, one for each saved mark in the current location;
    /// UpdateTargetMarks keeps the count in step.
    /// </summary>
    public List<GameObject> targetMarks;
    #endregion TARGET MARKS
    #endregion
    private List<SplashData> splashQueue = new List<SplashData>();

    /// <summary>
    /// The last snapshot, loaded from disk or built by GatherData.
    /// </summary>
    public GameData currentGameData;

    #region BASIC
    void Awake() {
        current = this;

        if (FPS_LOCK_30)
            Application.targetFrameRate = 30;
        else
            Application.targetFrameRate = 60;

        // Keeps the device screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if(DEVELOPER_MENU) {
            devMenu.SetActive(true);
        } else {
            devMenu.SetActive(false);
        }

        dialog.gameObject.SetActive(true);

        // Done in Awake so the listener is off before any other Start can play sound.
        if (FORCE_MUTE) {
            settings.musicOn = false;
            settings.soundOn = false;
            AudioManager.Get().GetComponent<AudioListener>().enabled = false;
        } else {
            AudioManager.Get().GetComponent<AudioListener>().enabled = true;
        }

    }
    void Start() {
        // Null means the file is missing or unreadable. LoadSettings has already deleted an
        // unreadable file, so a first run shows language selection with default settings.
        Settings settings = LoadSettings();
        if (settings == null) {
            lang_select.gameObject.SetActive(true);
            settings = new Settings();
        }

        this.settings = settings;

        // True only when a save was restored; on false, LoadGame has already run NewGame.
        bool save = LoadGame();
        if(DEVELOPER_LAUNCH && !save) {
            Transform sevanPosition = GetMark("SevanStartPosition");
            CharacterManager.Get().AddCharacter("Sevan", currentLocation.locationName, sevanPosition.position, sevanPosition.rotation);

            ToggleGameUI(true);
            return;
        } else {
            ToggleGameUI(false);
            // With a save, the world waits paused behind the main menu, and the camera snaps to
            // the player; StartGame resumes from here.
            if (save) {
                ToggleMainMenu(true);
                Cam.SetActive(true);
                if(Player.GetPlayer()) {
                    Cam.GetComponent<CameraFollow>().target = Player.GetPlayer().gameObject;
                }
                Cam.GetComponent<CameraFollow>().Positionate();
                PauseGame();
            } else {
                // No save: the Starting event runs, the first-launch menu shows and the player
                // stays blocked until StartGameFL.
                EventManager.Get().ExecuteEvent((int)EventsEnum.Starting);
                ToggleMainMenuFL(true);
                BlockPlayer();
            }
        }

        if (settings.musicOn)
            AudioManager.Get().musicSource.Play(); 

        // Start replaced this.settings with the loaded or new object, so the mute overrides set in
        // Awake are gone and must be applied again.
        if(FORCE_MUTE) {
            settings.musicOn = false;
            settings.soundOn = false;
            AudioManager.Get().GetComponent<AudioListener>().enabled = false;
        } else {
            AudioManager.Get().GetComponent<AudioListener>().enabled = true;
        }
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.F12)) {
            RestartApp();
        }
    }

    /// <summary>
    /// Resumes from the main menu. If the save was taken during a mini-game, LoadGame only
    /// deactivated the world, so the mini-game is instantiated here instead of the world being
    /// activated.
    /// </summary>
    public void StartGame() {
        ResumeGame();

        ToggleMainMenu(false);
        if (gameStateData.gameState == GameState.MiniGame) {
            StartMiniGame(gameStateData.name);
        } else {
            ActivateGame();
            ToggleGameUI(true);
        }

        AudioManager.Get().StopMusicFade();

    }
    /// <summary>
    /// Counterpart of StartGame for a first launch: the world is already active from NewGame, so
    /// only the menu, UI and FirstLaunchStarting event change.
    /// </summary>
    public void StartGameFL() {
        ToggleMainMenuFL(false);
        ToggleGameUI(true);
        EventManager.Get().ExecuteEvent((int)EventsEnum.FirstLaunchStarting);

        AudioManager.Get().StopMusicFade();
    }
    #endregion
    #region GAME STATES

    #region GAME
    /// <summary>
    /// Rebuilds the playable world. Characters are removed and then created again for the current
    /// location, so repeated calls do not duplicate them. The location is activated before
    /// UpdateMarks because FindObjectsOfType only returns active objects.
    /// </summary>
    public void ActivateGame() {
        CharacterManager.Get().RemoveCharacters();
        
        Cam.SetActive(true);

        currentLocation.gameObject.SetActive(true);

        // The state is reset to Game on every activation; this is how ending a comic, cutscene or
        // mini-game clears its state.
        gameStateData.gameState = GameState.Game;
        gameStateData.name = currentLocation.locationName;
        gameStateData.locationName = currentLocation.locationName;

        UpdateMarks();
        UpdateTargetMarks();
        
        if(!FORCE_MUTE)
            AudioManager.Get().GetComponent<AudioListener>().enabled = true;

        CharacterManager.Get().InstantiateCharacters(currentLocation.locationName);
        TriggerManager.Get().ReAssignTriggers();
        DynamicObjectManager.Get().ApplyModifications();
    }

    /// <summary>
    /// Hides the current location and removes its characters; the camera and UI are left to the
    /// caller.
    /// </summary>
    public void DeactivateGame() {
        currentLocation.gameObject.SetActive(false);
        
        CharacterManager.Get().RemoveCharacters();
    }

    public void PauseGame() {
        // A timescale of zero stops time-based movement and animation; the player's controls are
        // only soft-blocked.
        Time.timeScale = 0;
        isPaused = true;
        if(Player.GetPlayer()) {
            Player.GetPlayer().GetComponent<PlayerController>().SoftBlockControlls();
        }
    }

    public void ResumeGame() {
        Time.timeScale = 1;
        isPaused = false;
        if (Player.GetPlayer()) {
            // Controls become available again from the next frame rather than at once.
            Player.GetPlayer().GetComponent<PlayerController>().AvailableControllsNextFrame();
        }
    }
    #endregion GAME
    #region MINIGAME
    /// <summary>
    /// The state is recorded at once, but the mini-game is built only at the fade peak.
    /// </summary>
    public void OpenMiniGame(string name) {
        gameStateData.gameState = GameState.MiniGame;
        gameStateData.name = name;

        Fade(() => { StartMiniGame(name); });
    }

    public void OpenMiniGame(string name, StateEvent callback) {
        gameStateData.gameState = GameState.MiniGame;
        gameStateData.name = name;
        // Invoked once by CurrentMiniGameEnd after the world is restored.
        callBackData.currentMiniGameCallback = callback;

        Fade(() => { StartMiniGame(name); });
    }

    void StartMiniGame(string miniGameName) {
        // The prefab is found by name under Resources: a name "Fishing" loads
        // "Minigames/MG[Fishing]". If it is missing, the error is logged and nothing is torn down.
        GameObject mgRef = Resources.Load<GameObject>("Minigames/MG[" + miniGameName + "]");
        if (!mgRef) {
            Debug.LogError("No MiniGame with name '" + miniGameName + "' found");
            return;
        }

        DeactivateGame();

        ToggleGameUI(false);
        AudioManager.Get().GetComponent<AudioListener>().enabled = false;

        if (currentMiniGame != null)
            KillCurrentMinigame();

        // The game camera stays off while the mini-game runs; ActivateGame turns it back on.
        Cam.SetActive(false);

        currentMiniGame = Instantiate(mgRef);
        if (FPS_LOCK_30_MG)
            Application.targetFrameRate = 30;
        else
            Application.targetFrameRate = 60;
        currentMiniGame.GetComponent<MiniGameManager>().MiniGameStart(null);
    }

    void KillCurrentMinigame() {
        Destroy(currentMiniGame);
        currentMiniGame = null;
        // Frees assets that only the destroyed mini-game used.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The exploration frame rate is restored at once, while the world comes back only at the fade
    /// peak. The callback is cleared before the call, so a callback that opens another mini-game
    /// keeps its new callback.
    /// </summary>
    public void CurrentMiniGameEnd(MiniGameResult result) {
        Fade(() => {
            ActivateGame();
            
            ToggleGameUI(true);

            KillCurrentMinigame();

            if (callBackData.currentMiniGameCallback != null) {
                StateEvent tempCall = callBackData.currentMiniGameCallback;
                callBackData.currentMiniGameCallback = null;
                tempCall();
            }

            if (!FORCE_MUTE)
                AudioManager.Get().GetComponent<AudioListener>().enabled = true;
        });

        if (FPS_LOCK_30)
            Application.targetFrameRate = 30;
        else
            Application.targetFrameRate = 60;
    }

    public void OpenMiniGameConfirmationScreen(string mgName) {
        mgConfScr.GetComponent<Menu>().Refresh();
        mgConfScr.gameObject.SetActive(true);

        // Old listeners are removed, so a click only opens the mini-game most recently passed in.
        mgConfScr_cb.GetComponent<Button>().onClick.RemoveAllListeners();
        mgConfScr_cb.GetComponent<Button>().onClick.AddListener(delegate {
            ToggleDiary(false);
            ResumeGame();
            CloseMiniGameConfirmationScreen();
            OpenMiniGame(mgName);
        });
    }

    public void CloseMiniGameConfirmationScreen() {
        mgConfScr.gameObject.SetActive(false);
    }
    #endregion MINIGAME
    #region LOCATION
    /// <summary>
    /// Both callbacks run at the fade peak: callback before the location switch, aftercallback
    /// after ActivateGame has filled the new location.
    /// </summary>
    public void OpenLocation(string name, StateEvent callback = null, StateEvent aftercallback = null) {
        Fade(() => {
            if(callback != null) {
                callback();
            }

            StartLocation(name);

            ActivateGame();

            if(aftercallback != null) {
                aftercallback();
            }
        });
    }

    /// <summary>
    /// Picks how to move between locations. Example: Main A is shown and Secondary B is opened, so
    /// A is hidden and B is created; opening A again destroys B and shows the kept A without
    /// reloading it.
    /// </summary>
    void StartLocation(string name) {
        CharacterManager.Get().RemoveCharacters();

        GameObject locRef = GetLocation(name);
        Location desiredLoc = locRef.GetComponent<Location>();
        // Main to the same Main does nothing here, because GetLocation returned the live instance.
        if (currentLocation.type == LocationType.Main) {
            if (desiredLoc.type == LocationType.Main && currentMainLocation.locationName != desiredLoc.locationName) {
                if (currentLocation != null)
                    DestroyCurrentLocation();

                GameObject loc = Instantiate(locRef);
                loc.GetComponent<Location>().LoadAssets();
                currentLocation = loc.GetComponent<Location>();
                currentMainLocation = currentLocation;
            } else if (desiredLoc.type == LocationType.Secondary) {
                GameObject loc = Instantiate(locRef);
                loc.GetComponent<Location>().LoadAssets();
                currentLocation = loc.GetComponent<Location>();
                currentMainLocation.gameObject.SetActive(false);
            }
        } else if (currentLocation.type == LocationType.Secondary) {
            if (desiredLoc.type == LocationType.Main) {
                // Returning from a Secondary to its own Main destroys the secondary and shows the
                // stored main instance again.
                if (currentMainLocation.locationName == desiredLoc.locationName) {
                    if (currentLocation != null)
                        DestroyCurrentLocation();
                    currentLocation = currentMainLocation;
                    currentLocation.gameObject.SetActive(true);
                } else {
                    // A different Main destroys both the secondary and the stored main before a
                    // new instance is created.
                    if (currentLocation != null)
                        DestroyCurrentLocation();
                    if (currentMainLocation != null)
                        Destroy(currentMainLocation.gameObject);
                    currentMainLocation = null;
                    GameObject loc = Instantiate(locRef);
                    loc.GetComponent<Location>().LoadAssets();
                    currentLocation = loc.GetComponent<Location>();
                    currentMainLocation = currentLocation;
                }
            } else if (desiredLoc.type == LocationType.Secondary) {
                // Secondary to Secondary creates the new instance before the old one is destroyed.
                GameObject loc = Instantiate(locRef);
                loc.GetComponent<Location>().LoadAssets();

                if (currentLocation != null)
                    DestroyCurrentLocation();
                currentLocation = loc.GetComponent<Location>();
            }
        }

        locRef = null;
        // Frees assets that only the destroyed locations used.
        Resources.UnloadUnusedAssets();
    }

    void DestroyCurrentLocation() {
        Destroy(currentLocation.gameObject);
        currentLocation = null;
    }

    public GameObject GetLocation(string name) {
        // The live main instance is matched first, so StartLocation can tell "already loaded" from
        // a prefab. A name found nowhere logs an error and returns null.
        if (name == currentMainLocation.locationName) {
            return currentMainLocation.gameObject;
        }

        for (int i = 0; i < locations.Length; i++) {
            if (locations[i].GetComponent<Location>().locationName == name) {
                return locations[i];
            }
        }
        Debug.LogError("No Location with name '" + name + "' found");
        return null;
    }
    #endregion LOCATION
    #region COMICS
    public void OpenComic(string name) {
        Fade(() => { StartComic(name); });
    }

    public void OpenComic(string name, StateEvent callback) {
        Fade(() => { StartComic(name); });
        // Stored after Fade is started; EndComic takes it out and calls it once.
        callBackData.currentComicCallback = callback;
    }

    /// <summary>
    /// Hides the world and UI and shows the named comic. The Comic state is recorded so a save made
    /// now reopens the comic.
    /// </summary>
    void StartComic(string name) {
        DeactivateGame();

        ToggleGameUI(false);

        comic.gameObject.SetActive(true);
        comic.GetComponent<Comic>().OpenComic(name);

        gameStateData.gameState = GameState.Comic;
        gameStateData.name = name;
    }

    public void EndComic() {
        Fade(() => {
            ActivateGame();
            ToggleGameUI(true);
            
            comic.gameObject.SetActive(false);

            if (callBackData.currentComicCallback != null) {
                StateEvent tempCall = callBackData.currentComicCallback;
                callBackData.currentComicCallback = null;
                tempCall();
            }
        });
    }
    #endregion COMICS
    #region CUTSCENES
    public void OpenCutScene(int cutSceneIndex) {
        // Cutscenes may only start from exploration; otherwise the error is logged and the
        // callback is not stored.
        if (gameStateData.gameState != GameState.Game) {
            Debug.LogError("Can't start Cutscene during non-game");
            return;
        }

        Fade(() => { StartCutScene(cutSceneIndex); });
    }

    public void OpenCutScene(int cutSceneIndex, StateEvent callback) {
        if (gameStateData.gameState != GameState.Game) {
            Debug.LogError("Can't start Cutscene during non-game");
            return;
        }

        Fade(() => { StartCutScene(cutSceneIndex); });
        callBackData.currentCutSceneCallback = callback;
    }

    /// <summary>
    /// The location stays active, but the player stops and every character is hidden. The index is
    /// stored as text in the name.
    /// </summary>
    void StartCutScene(int cutSceneIndex) {
        ToggleGameUI(false);

        Player.GetPlayer().GetComponent<CharMovement>().Stop();
        CharacterManager.Get().SetActiveAll(false);
        
        cutScene.GetComponent<CutScene>().StartCutScene(cutSceneIndex);

        gameStateData.gameState = GameState.CutScene;
        gameStateData.name = cutSceneIndex.ToString();
    }

    public void EndCutScene() {
        Fade(() => {
            ActivateGame();

            ToggleGameUI(true);
            // Runs after ActivateGame has created the characters again, so they are all visible.
            CharacterManager.Get().SetActiveAll(true);

            if (callBackData.currentCutSceneCallback != null) {
                StateEvent tempCall = callBackData.currentCutSceneCallback;
                callBackData.currentCutSceneCallback = null;
                tempCall();
            }
        });
    }
    #endregion CUTSCENES
    #region DIALOGS
    public void OpenDialog(string dialogName, params SerializableCharacter[] _talkers) {
        Dialog dialog = Dialog.GetDialog(dialogName);
        // An unknown dialog name returns quietly, without blocking the player or changing the UI.
        if (dialog == null) {
            return;
        }
        if(Player.GetPlayer()) {
            Player.GetPlayer().GetComponent<CharMovement>().Stop();
            BlockPlayer();
        }
        StartDialog(dialog, _talkers);
    }

    public void OpenDialog(string dialogName, StateEvent callback, params SerializableCharacter[] _talkers) {
        OpenDialog(dialogName, _talkers);
        // The callback is stored only when a dialog is running after the call, so it is dropped
        // when the name was unknown and no dialog was already on.
        if (gameStateData.isDialogueOn)
            callBackData.currentDialogCallback = callback;
    }

    void StartDialog(Dialog dialogToStart, params SerializableCharacter[] _talkers) {
        ToggleGameUI(false);

        gameStateData.isDialogueOn = true;

        // Each talker found in the scene is paused and marked busy; names with no matching
        // character are skipped.
        for (int i = 0; i < _talkers.Length; i++) {

            Character talker = Character.GetCharacter(_talkers[i].name);
            if (talker) {
                talker.GetComponent<CharMovement>().Pause();
                talker.data.isBusy = true;
            }
        }

        // The snapshot lets LoadGame reopen the same dialog with the same talkers.
        gameStateData.dialogData = new DialogueSaveData(dialogToStart.name, _talkers);
        dialog.gameObject.SetActive(true);
        gameStateData.isDialogueOn = true;

        RPGDialogUIHandler.Get().OpenDialog(dialogToStart, _talkers);
    }

    public void EndDialog(SerializableCharacter[] speakers) {
        for (int i = 0; i < speakers.Length; i++) {
            Character talker = Character.GetCharacter(speakers[i].name);
            // The player is skipped here; the parameterless EndDialog unblocks it and clears its
            // busy flag. Characters that were wandering start wandering again.
            if (talker && !talker.GetComponent<Player>()) {
                talker.GetComponent<CharMovement>().Resume();
                talker.data.isBusy = false;
                if(talker.data.wanderData.isWandering) {
                    talker.GetComponent<AIController>().StartWander();
                }
            }
        }
        EndDialog();
    }

    public void EndDialog() {
        UnBlockPlayer();
        if(Player.GetPlayer()) {
            Player.GetPlayer().GetComponent<Character>().data.isBusy = false;
        }

        ToggleGameUI(true);

        gameStateData.isDialogueOn = false;
        gameStateData.dialogData = null;
        dialog.gameObject.SetActive(false);

        // Cleared before the call, so a callback that opens another dialog keeps its own callback.
        if (callBackData.currentDialogCallback != null) {
            StateEvent tempCall = callBackData.currentDialogCallback;
            callBackData.currentDialogCallback = null;
            tempCall();
        }
    }
    #endregion DIALOGS
    #region SPLASHES
    public void OpenSplash(int idIndex, StateEvent closeCallback = null) {
        ToggleGameUI(false);

        // The state and index text are set at once, so LoadGame can int.Parse the name back. The
        // sprite is loaded at the fade peak from "Splashes/" plus the name for the current
        // language. An idIndex outside splashes throws.
        gameStateData.gameState = GameState.Splash;
        gameStateData.name = idIndex.ToString();

        callBackData.currentSplashCallback = closeCallback;

        Fade(() => {
            splashUI.parent.gameObject.SetActive(true);
            BlockPlayer();
            splashUI.GetComponent<Image>().sprite = Resources.Load<Sprite>("Splashes/" + splashes[idIndex].GetSplashSpriteByLanguage(settings.language));
        });
    }

    public void CloseSplash() {
        Fade(() => {
            splashUI.GetComponent<Image>().sprite = null;
            splashUI.parent.gameObject.SetActive(false);
            
            UnBlockPlayer();

            // The game UI returns only if the state is still Splash at the fade peak. The state is
            // then reset to Game at the current location.
            if (gameStateData.gameState == GameState.Splash) {
                ToggleGameUI(true);
            }
            gameStateData.gameState = GameState.Game;
            gameStateData.name = currentLocation.locationName;
            gameStateData.locationName = currentLocation.locationName;

            // The sprite reference was cleared above, so its asset can be unloaded now.
            Resources.UnloadUnusedAssets();

            if(callBackData.currentSplashCallback != null) {
                StateEvent tempCall = callBackData.currentSplashCallback;
                callBackData.currentSplashCallback = null;

                tempCall();
            }
        });
    }
    #endregion SPLASHES
    #endregion

    #region MARKS
    public void UpdateMarks() {
        // Finds only active Mark objects; ActivateGame and NewGame refresh this cache after the
        // location changes.
        marks = FindObjectsOfType(typeof(Mark)) as Mark[];
    }

    /// <summary>
    /// Linear search by markName. It returns null when nothing matches, and Start uses the result
    /// without a check.
    /// </summary>
    public Transform GetMark(string markName) {
        for(int i = 0; i < marks.Length; i++) {
            if(marks[i].markName == markName) {
                return marks[i].transform;
            }
        }
        return null;
    }
    #endregion MARKS
    #region TARGET MARKS
    public void AddTargetMark(TargetMark item) {
        gameStateData.marks.Add(item);
    }

    public void RemoveTargetMark(int index) {
        gameStateData.marks.RemoveAt(index);
    }

    /// <summary>
    /// Only the first mark with the name is removed; a name that is not found changes nothing.
    /// </summary>
    public void RemoveTargetMark(string markName) {
        for(int i = 0; i < gameStateData.marks.Count; i++) {
            if(gameStateData.marks[i].name == markName) {
                gameStateData.marks.RemoveAt(i);
                break;
            }
        }
    }

    public void ClearTargetMarks() {
        gameStateData.marks.Clear();
    }

    /// <summary>
    /// Checkes for the removed marks, adds the new ones and repositions all of them
    /// </summary>
    public void UpdateTargetMarks() {
        if (targetMarks == null)
            targetMarks = new List<GameObject>();

        // Counts the instances used so far. Example: five saved marks, two in this location, four
        // instances: the first two are moved, markIter ends at 2 and the last two are destroyed.
        int markIter = 0;
        for(int i = 0; i < gameStateData.marks.Count; i++) {
            if(gameStateData.marks[i].locationName == currentLocation.locationName) {
                if (targetMarks.Count > markIter) {
                    targetMarks[markIter].transform.position = gameStateData.marks[i].position.GetVector3();
                } else {
                    targetMarks.Add(Instantiate(targetMarkSample));

                    // New instances get a fixed tilt; reused instances keep their rotation and
                    // only move.
                    targetMarks[targetMarks.Count - 1].transform.eulerAngles = new Vector3(30, -45, 0);
                    targetMarks[targetMarks.Count - 1].transform.position = gameStateData.marks[i].position.GetVector3();
                }
                markIter++;
            }
        }

        // Removes the extra instances from the end of the list, which leaves the pooled prefix in
        // place.
        while(targetMarks.Count > markIter) {
            Destroy(targetMarks[targetMarks.Count - 1]);
            targetMarks.RemoveAt(targetMarks.Count - 1);
        }
    }

    #endregion TARGET MARKS

    #region GUI
    public void OpenWebComic() {
        Application.OpenURL(comicsURL);
    }

    /// <summary>
    /// Each Toggle method refreshes its panel only when it opens, so the content reflects the
    /// current state.
    /// </summary>
    public void ToggleMainMenu(bool state) {
        mainMenu.gameObject.SetActive(state);
        if (state) {
            mainMenu.GetComponent<Menu>().Refresh();
        }
    }

    public void ToggleMainMenuFL(bool state) {
        mainMenuFL.gameObject.SetActive(state);
        if (state) {
            mainMenuFL.GetComponent<Menu>().Refresh();
        }
    }

    public void ToggleMainMenuSettings(bool open) {
        mainMenu_settings.gameObject.SetActive(open);
        if (open) {
            mainMenu_settings.GetComponent<Menu>().Refresh();
        }
    }


    public void ToggleGameUI(bool state) {
        ui.gameObject.SetActive(state);
    }


    public void ToggleDiary(bool open) {
        diary.gameObject.SetActive(open);
        if(open) {
            diary.GetComponent<Diary>().Refresh();
        }
    }

    public void ToggleSettings(bool open) {
        settings_ui.gameObject.SetActive(open);
        if (open) {
            settings_ui.GetComponent<Menu>().Refresh();
        }
    }

    public void ToggleLangSelect(bool open) {
        lang_select.gameObject.SetActive(open);
        if (open) {
            lang_select.GetComponent<Menu>().Refresh();
        }
    }
    #endregion

    #region SETTINGS
    /// <summary>
    /// Each settings toggle updates the audio source and writes Settings.sd at once.
    /// </summary>
    public void ToggleSound() {
        settings.soundOn = !settings.soundOn;
        AudioManager.Get().fxSource.mute = !settings.soundOn;

        SaveSettings(settings);
    }

    public void ToggleMusic() {
        settings.musicOn = !settings.musicOn;
        AudioManager.Get().musicSource.mute = !settings.musicOn;

        SaveSettings(settings);
    }

    /// <summary>
    /// Only the flag is stored and saved here; nothing else changes.
    /// </summary>
    public void ToggleHQ() {
        settings.highQuality = !settings.highQuality;

        SaveSettings(settings);
    }

    /// <summary>
    /// The int is cast straight to Language. Both main menus are refreshed even when hidden, so
    /// their texts follow the new language.
    /// </summary>
    public void ChangeLanguage(int lan) {
        settings.language = (Language)lan;

        SaveSettings(settings);

        mainMenu.GetComponent<Menu>().Refresh();
        mainMenuFL.GetComponent<Menu>().Refresh();
    }
    #endregion SETTINGS

    #region EFFECTS
    /// <summary>
    /// Black fade by default.
    /// </summary>
    public void Fade(StateEvent OnFade, StateEvent OnFadeEnd = null) {
        Fade(Color.black, OnFade, OnFadeEnd);
    }

    /// <summary>
    /// Coroutines on CameraEffects are stopped before each new fade. If the screen is already
    /// covered, OnFade runs at once and only the fade-out plays. Otherwise the screen fades in,
    /// OnFade runs at the peak, the fade-out plays, OnFadeEnd runs and the state goes back to None.
    /// </summary>
    public void Fade(Color color, StateEvent OnFade, StateEvent OnFadeEnd = null) {
        fader.gameObject.SetActive(true);
        fader.GetComponent<CameraEffects>().StopAllCoroutines();
        if (fadeState == FadeState.OnFade) {
            OnFade();
            fader.GetComponent<CameraEffects>().Fade(color, true, delegate {
                fader.gameObject.SetActive(false);
                if (OnFadeEnd != null)
                    OnFadeEnd();
            });
        } else {
            fadeState = FadeState.FadingIn;
            fader.GetComponent<CameraEffects>().Fade(color, false, delegate {
                fadeState = FadeState.OnFade;
                OnFade();
                fadeState = FadeState.FadingOut;
                fader.GetComponent<CameraEffects>().Fade(color, true, delegate {
                    fader.gameObject.SetActive(false);
                    if (OnFadeEnd != null)
                        OnFadeEnd();
                    fadeState = FadeState.None;
                });
            });
        }
    }
    #endregion EFFECTS
    #region HELPERS
    /// <summary>
    /// Returns null until some GameManager's Awake has run.
    /// </summary>
    public static GameManager Get() {
        return current;
    }
    /// <summary>
    /// A full block, unlike the soft block in PauseGame; UnBlockPlayer releases it at once.
    /// </summary>
    public void BlockPlayer() {
        if(Player.GetPlayer()) {
            Player.GetPlayer().GetComponent<PlayerController>().BlockControlls();
        }
    }

    public void UnBlockPlayer() {
        if (Player.GetPlayer()) {
            Player.GetPlayer().GetComponent<PlayerController>().AvailableControlls();
        }
    }
    #endregion HELPERS

    #region SAVING
    void RestartApp() {
        // Time.timeScale is static and survives a scene load, so it is reset to keep a paused game
        // from restarting frozen.
        Time.timeScale = 1;
        SceneManager.LoadScene("s");
    }

    /// <summary>
    /// Removes the save before the reload, so Start finds no save and runs NewGame.
    /// </summary>
    public void ResetAndRestart() {
        DeleteSave();
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void AutoSave() {
        if (AUTOSAVE) 
            SaveGame(GatherData());
    }

    bool LoadGame() {
        GameData gameData = LoadSave();
        if(gameData != null) {
            currentGameData = gameData;
            LoadGame(gameData);
            return true;
        } else {
            NewGame();
            return false;
        }
    }

    /// <summary>
    /// Uses the main location placed in the scene. The state is Game there, characters get an empty
    /// list, the player gets an empty inventory and quest list, and the world is activated.
    /// </summary>
    public void NewGame() {
        //Data
        gameStateData = new GameStateData();
        gameStateData.marks = new List<TargetMark>();

        gameStateData.gameState = GameState.Game;
        gameStateData.name = currentMainLocation.locationName;
        gameStateData.locationName = currentMainLocation.locationName;
        AudioManager.Get().musicSource.mute = !settings.musicOn;
        AudioManager.Get().fxSource.mute = !settings.soundOn;

        callBackData = new CallBackData();

        //Mark updating
        UpdateMarks();

        //Entitities
        CharacterManager.Get().Assign(new List<Character.Data>());
        DynamicObjectManager.Get().ApplyModifications();
        TriggerManager.Get().ReAssignTriggers();

        playerData.inventory = new Inventory();
        playerData.questList = new QuestList();

        //GamePreparing
        StartLocation(gameStateData.name);
        ActivateGame();
    }

    /// <summary>
    /// Each SaveGame recreates the file, so the file ends up holding the gathered data.
    /// </summary>
    public void NewSave() {
        GameData gameData = new GameData();

        gameData.charactersData = new List<Character.Data>();
        gameData.playerData = new Player.Data();
        gameData.dynamicObjectsData = new List<DynamicObject.Data>();
        gameData.triggersData = new List<Trigger.Data>();

        SaveGame(gameData);
        SaveGame(GatherData());
    }

    /// <summary>
    /// Managers receive their data before StartLocation, so the location starts from the saved
    /// entities. The audio mute uses this.settings, which Start loads first.
    /// </summary>
    void LoadGame(GameData gameData) {
        //Data
        gameStateData = gameData.gameStateData;
        AudioManager.Get().musicSource.mute = !settings.musicOn;
        AudioManager.Get().fxSource.mute = !settings.soundOn;

        //Entitities
        CharacterManager.Get().Assign(gameData.charactersData);
        DynamicObjectManager.Get().Assign(gameData.dynamicObjectsData);
        TriggerManager.Get().Assign(gameData.triggersData);

        callBackData = gameData.callBackData;

        playerData = gameData.playerData;

        //GamePreparing
        StartLocation(gameStateData.locationName);
        // The saved state decides what is rebuilt. A mini-game only hides the world for StartGame;
        // a comic or splash is reopened with the world hidden; a saved dialog is reopened over the
        // world.
        if (gameStateData.gameState == GameState.MiniGame) {
            DeactivateGame();
        } else if (gameStateData.gameState == GameState.Comic) {
            StartComic(gameStateData.name);
            DeactivateGame();
        } else if (gameStateData.gameState == GameState.CutScene) {
        } else if (gameStateData.gameState == GameState.Splash) {
            // Passes the restored callback back in, because OpenSplash overwrites the stored one.
            OpenSplash(int.Parse(gameStateData.name), callBackData.currentSplashCallback);
            DeactivateGame();
        } else if(gameStateData.isDialogueOn) {
            OpenDialog(gameStateData.dialogData.name, gameStateData.dialogData.talkers);
        }
    }

    /// <summary>
    /// Player.Data is rebuilt with only the inventory and quest list. The state and callback
    /// objects are stored as they are, not copied.
    /// </summary>
    public GameData GatherData() {
        GameData gameData = new GameData();
        gameData.saveVersion = version;

        //Data
        gameData.charactersData = CharacterManager.Get().GetCharacters();
        gameData.playerData = new Player.Data();
        gameData.playerData.inventory = playerData.inventory;
        gameData.playerData.questList = playerData.questList;

        gameData.gameStateData = gameStateData;
        gameData.callBackData = callBackData;

        gameData.dynamicObjectsData = DynamicObjectManager.Get().GetDynamicObjectDatas();
        gameData.triggersData = TriggerManager.Get().GetTriggerDatas();

        currentGameData = gameData;
        return gameData;
    }

    public void SaveGame(GameData game) {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create overwrites any earlier save; the finally block closes the file even when
        // serialization throws.
        FileStream file = File.Create(Application.persistentDataPath + "/TalesOfNeto.gd");
        try {
            bf.Serialize(file, game);
        } finally {
            file.Close();
        }
    }

    public void DeleteSave() {
        File.Delete(Application.persistentDataPath + "/TalesOfNeto.gd");
    }

    /// <summary>
    /// Any deserialization error is logged, the file is closed and deleted, and null is returned,
    /// so the next start begins a new game.
    /// </summary>
    public GameData LoadSave() {
        if (File.Exists(Application.persistentDataPath + "/TalesOfNeto.gd")) {
            GameData gameData = new GameData();
            FileStream file = File.Open(Application.persistentDataPath + "/TalesOfNeto.gd", FileMode.Open);
            BinaryFormatter bf = new BinaryFormatter();

            bool error = false;
            try {
                gameData = (GameData)bf.Deserialize(file);
            } catch (Exception e) {
                Debug.Log(e.Message);
                error = true;
            }
            file.Close();
            if (error) {
                DeleteSave();
                return null;
            }
            
            return gameData;
        } else
            return null;
    }

    /// <summary>
    /// Overwrites Settings.sd each time the settings change.
    /// </summary>
    public void SaveSettings(Settings settings) {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Settings.sd");
        bf.Serialize(file, settings);
        file.Close();
    }

    public void DeleteSettings() {
        File.Delete(Application.persistentDataPath + "/Settings.sd");
    }

    /// <summary>
    /// Works like LoadSave: an unreadable file is deleted and null sends Start into language
    /// selection.
    /// </summary>
    public Settings LoadSettings() {
        if (File.Exists(Application.persistentDataPath + "/Settings.sd")) {
            Settings settings = new Settings();
            FileStream file = File.Open(Application.persistentDataPath + "/Settings.sd", FileMode.Open);
            BinaryFormatter bf = new BinaryFormatter();

            bool error = false;
            try {
                settings = (Settings)bf.Deserialize(file);
            } catch (Exception e) {
                Debug.Log(e.Message);
                error = true;
            }
            file.Close();
            if (error) {
                DeleteSettings();
                return null;
            }
            return settings;
        } else
            return null;
    }
    #endregion SAVING
}
