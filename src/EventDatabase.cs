/*
 * Holds the game's scripted story as one static table of numbered events, each pairing an ID with
 * a delegate that receives an object array, which only event 121 reads. Events move the story on
 * in two ways. Some call ExecuteEvent or ExecuteEventDelayed from the completion callbacks of
 * dialogs, splashes, minigames, moves and fades. Others write the next event's ID into a trigger's
 * eventIDIndexes, and most receiving events empty that array as their first step. Shared state
 * lives in the singletons reached through Get(), the player's memory store, the target marks and
 * the dynamic object states set by Modify. Code written after an Open call in the same block runs
 * when that call returns, not when its callback does, so the nesting depth decides what follows
 * what.
 */
using UnityEngine;

/// <summary>
/// Has no members besides the events table, so all behaviour sits in the delegates below; nothing
/// in this class looks an event up or runs it.
/// </summary>
public static class EventDatabase
{
    /// <summary>
    /// Database of all events.
    /// Each event must have custom ID (eventID).
    /// </summary>
    public static GameEvent[] events = new GameEvent[]
    {

        // Game Start
        new GameEvent(0, delegate (object[] a) {
            // The CameraFollow target is assigned before Positionate is called on the same
            // component. SevanFishing is put in state 0 here, and event 1 switches it to 1 at the
            // point where a separate walking Sevan is added.
            GameManager.Get().Cam.GetComponent<CameraFollow>().target = DynamicObjectManager.Get().GetObject("SevanFishing").gameObject;
            GameManager.Get().Cam.GetComponent<CameraFollow>().Positionate();
            DynamicObjectManager.Get().GetObject("SevanFishing").Modify(0);
        }),

        // Start Fishing for Sevan
        new GameEvent(1, delegate (object[] a) {
            // Each step starts only from the previous step's callback: the Opening minigame,
            // dialog CS_00, splashes 0, 16 and 17, the Fishing minigame, then splash 1. The
            // character array after each dialog callback is the last argument of that OpenDialog
            // call.
            GameManager.Get().OpenMiniGame("Opening", delegate {
                GameManager.Get().OpenDialog("CS_00", delegate {

                    GameManager.Get().OpenSplash(0, delegate {

                        GameManager.Get().OpenSplash(16, delegate {

                             GameManager.Get().OpenSplash(17, delegate {

                                GameManager.Get().OpenMiniGame("Fishing", delegate {

                                    GameManager.Get().OpenSplash(1, delegate
                                    {
                                        // Once splash 1 closes, SevanFishing goes to state 1 and
                                        // Sevan is spawned at the SevanStartPosition mark, with
                                        // the mark's rotation, in whatever location is current at
                                        // that moment.
                                        DynamicObjectManager.Get().GetObject("SevanFishing").Modify(1);
                                        Transform sevanPosition = GameManager.Get().GetMark("SevanStartPosition");
                                        CharacterManager.Get().AddCharacter("Sevan", GameManager.Get().currentLocation.locationName, sevanPosition.position, sevanPosition.rotation);

                                        // Checks the Fishing quest and raises the diary
                                        // notification; most quest checks in this table are
                                        // followed by the same Notify call.
                                        Player.GetPlayer().data.questList.Check("Fishing");
                                        GameManager.Get().diaryNotification.Notify();

                                        GameManager.Get().OpenDialog("MG_01", delegate {
                                            // MG_01 hands on to event 4 directly from its callback
                                            // rather than through a trigger.
                                            EventManager.Get().ExecuteEvent(4);
                                        }, new SerializableCharacter[2]
                                        {
                                            CharacterManager.LoadCharacter("Sevan"),
                                            CharacterManager.LoadCharacter("Grand")
                                        });

                                    });
                                });
                                // This AutoSave is reached right after the Fishing minigame is
                                // opened, inside splash 17's callback, not from the minigame's
                                // completion callback or from event 4.
                                GameManager.Get().AutoSave();
                             });
                         });

                    });
                }, new SerializableCharacter[2]
                {
                    CharacterManager.LoadCharacter("Sevan"),
                    CharacterManager.LoadCharacter("Grand")
                });
            });
        }),

        // GoTo Rich House
        new GameEvent(4, delegate (object[] a) {
            // Event 4 sits third in the array, before event 2, so array position does not follow
            // ID; entries are told apart only by the number passed to GameEvent. Trigger 7 is
            // armed with event 2 here, and event 2 empties it again as its first step.
            TriggerManager.Get().GetTriggerByID(7).data.eventIDIndexes = new int[] { 2 };
            // CS_01 runs with only a save as its callback; the target mark below is set straight
            // away rather than after the dialog closes.
            GameManager.Get().OpenDialog("CS_01", delegate {
            GameManager.Get().AutoSave();
            }, new SerializableCharacter[2]
             {
                CharacterManager.LoadCharacter("Sevan"),
                CharacterManager.LoadCharacter("Grand")
             });
            GameManager.Get().ClearTargetMarks();
            // The mark is placed at trigger 7's transform position, where event 2 is armed. Every
            // mark that is added in this table follows the same Clear, Add, Update order.
            GameManager.Get().AddTargetMark(new TargetMark("GoToRichHouse", GameManager.Get().currentLocation.locationName, TriggerManager.Get().GetTriggerByID(7).transform.position));
            GameManager.Get().UpdateTargetMarks();
        }),

        // Rich House
        new GameEvent(2, delegate (object[] a) {
            // Emptying trigger 7 first means the trigger no longer lists this event once the
            // cutscene has begun.
            TriggerManager.Get().GetTriggerByID(7).data.eventIDIndexes = new int[0];
            // Player input stays blocked from here until the last delayed step, where the Ghost
            // teleports away; the block, the cleared marks and the walk all happen before any
            // delay.
            GameManager.Get().BlockPlayer();
            GameManager.Get().ClearTargetMarks();
            GameManager.Get().UpdateTargetMarks();
            // The callback given to MoveTo schedules the rest of the scene and returns true,
            // unlike the similar callbacks in events 3 and 43, which return the result of TalkTo.
            Player.GetPlayer().GetComponent<CharMovement>().MoveTo(GameManager.Get().GetMark("PlayerNiceHouse").position, false, delegate (object[] f) {

                // The delays nest rather than run side by side: 2 before the Ghost appears, then 1
                // before it speaks, then 0.5 after CS_02 ends. The length of the dialog therefore
                // sits between the last two waits.
                EventManager.Get().ExecuteEventDelayed(new EventFunction(c =>
                {
                    Character.GetCharacter("Ghost").GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("GhostNiceHouse").position);
                    // poof is looked up once and captured by the later closures, so the final step
                    // reuses the same object without a second lookup.
                    DynamicObject poof = DynamicObject.GetDynamicObject("PoofRH");
                    poof.Modify(1);

                    EventManager.Get().ExecuteEventDelayed(new EventFunction(b =>
                    {
                        Character.GetCharacter("Ghost").TalkTo(Player.GetPlayer().GetComponent<Character>(), "CS_02", delegate {

                            EventManager.Get().ExecuteEventDelayed(new EventFunction(d =>
                            {
                                GameManager.Get().ClearTargetMarks();
                                GameManager.Get().AddTargetMark(new TargetMark("GoToGraveyard", GameManager.Get().currentLocation.locationName, GameManager.Get().GetMark("GhostTpTo").position));
                                GameManager.Get().UpdateTargetMarks();
                                GameManager.Get().UnBlockPlayer();

                                // PoofRH is set to 0 and straight back to 1 in one step, so it
                                // passes through state 0 before the Ghost teleports to GhostTpTo.
                                poof.Modify(0);
                                poof.Modify(1);
                                Character.GetCharacter("Ghost").GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("GhostTpTo").position);

                                // The Ghost wanders among the six Grave marks; event 3 stops this
                                // wander before sending it toward the player.
                                Character.GetCharacter("Ghost").GetComponent<AIController>().StartWander(new Vector3[] {
                                        GameManager.Get().GetMark("Grave_0").position,
                                        GameManager.Get().GetMark("Grave_1").position,
                                        GameManager.Get().GetMark("Grave_2").position,
                                        GameManager.Get().GetMark("Grave_3").position,
                                        GameManager.Get().GetMark("Grave_4").position,
                                        GameManager.Get().GetMark("Grave_5").position
                                        });
                                // Trigger 0 is armed with event 3 only at the end of the delayed
                                // chain, just before the save.
                                TriggerManager.Get().GetTriggerByID(0).data.eventIDIndexes = new int[] { 3 };
                                GameManager.Get().AutoSave();
                            }), 0.5f);
                        });
                    }), 1);
                }), 2);

              

                return true;
            });

        }),

        // GoTo Ghost
        new GameEvent(3, delegate (object[] a) {
            // Trigger 0 is emptied, the marks are cleared and the Ghost's wander is stopped, all
            // before the Ghost is given its new MoveTo.
            TriggerManager.Get().GetTriggerByID(0).data.eventIDIndexes = new int[0];
            GameManager.Get().ClearTargetMarks();
            GameManager.Get().UpdateTargetMarks();
            Character.GetCharacter("Ghost").GetComponent<AIController>().StopWander();
            // MoveTo is given the player's Transform here rather than a fixed point, unlike the
            // walks to marks in events 2 and 43.
            Character.GetCharacter("Ghost").GetComponent<CharMovement>().MoveTo(Player.GetPlayer().transform, false, delegate (object[] b) {
                // The arrival callback returns whatever TalkTo returns. CS_03's own callback arms
                // trigger 1 with event 22, points a mark at that trigger and sends the Ghost
                // toward it.
                return Character.GetCharacter("Ghost").TalkTo(Player.GetPlayer().GetComponent<Character>(), "CS_03", delegate {
                    TriggerManager.Get().GetTriggerByID(1).data.eventIDIndexes = new int[] { 22 };
                    GameManager.Get().ClearTargetMarks();
                    GameManager.Get().AddTargetMark(new TargetMark("GoToForest", GameManager.Get().currentLocation.locationName, TriggerManager.Get().GetTriggerByID(1).transform.position));
                    GameManager.Get().UpdateTargetMarks();
                    // This MoveTo has no callback, so nothing waits for the Ghost to reach trigger
                    // 1 before the save below.
                    Character.GetCharacter("Ghost").GetComponent<CharMovement>().MoveTo(TriggerManager.Get().GetTriggerByID(1).transform.position, false);
                    GameManager.Get().AutoSave();
                });
            });
            // This save runs right away, before the Ghost arrives or speaks. The save in CS_03's
            // callback covers the state after the dialogue.
            GameManager.Get().AutoSave();
        }),

        new GameEvent(22, delegate (object[] a) {
            // Trigger 1 is emptied here; event 9 later re-arms the same trigger with event 10, so
            // it serves two events in turn.
            TriggerManager.Get().GetTriggerByID(1).data.eventIDIndexes = new int[0];
            GameManager.Get().ClearTargetMarks();
            GameManager.Get().UpdateTargetMarks();
            GameManager.Get().OpenSplash(2, delegate {
                GameManager.Get().OpenMiniGame("WoodKeeper", delegate {
                    // The Ghost is removed once the WoodKeeper minigame is done. It comes back
                    // only in the ending, in event 44.
                    CharacterManager.Get().DeleteCharacter(CharacterManager.Get().GetCharacter("Ghost"));
                    GameManager.Get().OpenSplash(3, delegate {
                        GameManager.Get().OpenDialog("MG_02", delegate {
                            GameManager.Get().BlockPlayer();
                            // The renovation sequences all follow one order: block the player,
                            // focus the camera, play the effect and sound, wait 2, fade, swap the
                            // building model, wait 5, unfocus, reset Improvmentals to 0, unblock,
                            // then start the next event. The 18 here is a focus parameter; 12 is
                            // used in events 16 and 21.
                            GameManager.Get().Cam.GetComponent<CameraFollow>().Focus(GameManager.Get().GetMark("UranSpawnPoint").position, 18, delegate {
                                // Improvmentals state 1 is used for this forest renovation. The
                                // other renovations use 4, 5, 3, 2, 6 and 7, and each chain sets
                                // it back to 0 afterwards.
                                DynamicObjectManager.Get().GetObject("Improvmentals").Modify(1);
                                AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/RenovationMagic"));
                                EventManager.Get().ExecuteEventDelayed(new EventFunction(c =>
                                {
                                    GameManager.Get().Fade(new Color(0.9f, 0.9f, 0.9f), delegate {
                                        // The Forest model change and the ForestKeeper quest check
                                        // both run inside the fade callback, after the delay of 2.
                                        DynamicObjectManager.Get().GetObject("Forest").Modify(1);
                                        Player.GetPlayer().data.questList.Check("ForestKeeper");
                                        GameManager.Get().diaryNotification.Notify();
                                        EventManager.Get().ExecuteEventDelayed(new EventFunction(b=>
                                        {
                                            GameManager.Get().Cam.GetComponent<CameraFollow>().UnFocus();
                                            DynamicObjectManager.Get().GetObject("Improvmentals").Modify(0);
                                            GameManager.Get().UnBlockPlayer();
                                            // Event 5 starts only after the delay of 5, the
                                            // unfocus and the unblock.
                                            EventManager.Get().ExecuteEvent(5);
                                        }), 5);
                                    });
                                }), 2);
                            });
                        }, new SerializableCharacter[2]
                        {
                            CharacterManager.LoadCharacter("Sevan"),
                            CharacterManager.LoadCharacter("Grand")
                        });
                    });
                });
                // As in event 1, this save sits in splash 2's callback after OpenMiniGame returns,
                // not in the WoodKeeper completion callback. The renovation chain ends in event 5,
                // which saves again.
                GameManager.Get().AutoSave();
            });
        }),

        new GameEvent(5, delegate (object[] a) {
            // This OpenDialog overload takes no callback, so the mark, Horas's dialogue and the
            // save below all run right after CS_04 is opened.
            GameManager.Get().OpenDialog("CS_04", new SerializableCharacter[2]
            {
                CharacterManager.LoadCharacter("Sevan"),
                CharacterManager.LoadCharacter("Grand")
            });

            GameManager.Get().ClearTargetMarks();
            // The mark takes Horas's position at this moment; nothing here moves it if Horas walks
            // away.
            GameManager.Get().AddTargetMark(new TargetMark("GoToHoras", GameManager.Get().currentLocation.locationName, Character.GetCharacter("Horas").transform.position));
            GameManager.Get().UpdateTargetMarks();

            // Horas now holds CS_05 together with event ID 6, which is the event that continues
            // the story. The HUD under Horas is refreshed only after both fields are set.
            Character.GetCharacter("Horas").data.activeDialogueName = "CS_05";
            Character.GetCharacter("Horas").data.activeDialogueEventID = 6;
            Character.GetCharacter("Horas").GetComponentInChildren<HUD>().UpdateHUD();

            GameManager.Get().AutoSave();
        }),

        new GameEvent(6, delegate (object[] a) {
            // Only the dialogue name is cleared here; activeDialogueEventID keeps the value 6.
            Character.GetCharacter("Horas").data.activeDialogueName = "";
            GameManager.Get().OpenSplash(4, delegate {
                GameManager.Get().OpenMiniGame("FindTheKeys", delegate {
                    GameManager.Get().OpenSplash(5, delegate {

                        Player.GetPlayer().data.questList.Check("FindTheKeys");
                        GameManager.Get().diaryNotification.Notify();

                        GameManager.Get().OpenDialog("MG_03", delegate {
                            GameManager.Get().BlockPlayer();
                            // Focus goes to the Hospital object's own position rather than to a
                            // mark, and Improvmentals then takes state 4.
                            GameManager.Get().Cam.GetComponent<CameraFollow>().Focus(DynamicObject.GetDynamicObject("Hospital").transform.position, 18, delegate {
                                DynamicObjectManager.Get().GetObject("Improvmentals").Modify(4);
                                AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Renovation"));
                                EventManager.Get().ExecuteEventDelayed(new EventFunction(c =>
                                {
                                    GameManager.Get().Fade(new Color(0.9f, 0.9f, 0.9f), delegate {
                                        DynamicObjectManager.Get().GetObject("Hospital").Modify(1);
                                        EventManager.Get().ExecuteEventDelayed(new EventFunction(b => {
                                            GameManager.Get().Cam.GetComponent<CameraFollow>().UnFocus();
                                            DynamicObjectManager.Get().GetObject("Improvmentals").Modify(0);
                                            GameManager.Get().UnBlockPlayer();
                                            EventManager.Get().ExecuteEvent(7);
                                        }), 5);
                                    });
                                }), 2);
                            });
                        }, new SerializableCharacter[2]
                        {
                            CharacterManager.LoadCharacter("Sevan"),
                            CharacterManager.LoadCharacter("Grand")
                        });

                    });
                });
                // Like the other saves at this depth, this one runs once FindTheKeys has been
                // opened, not when it completes.
                GameManager.Get().AutoSave();
            });
        }),

        new GameEvent(7, delegate(object[] a) {

            // The list order decides where each character lands, because index i goes to mark
            // Qaroz_i. Elder goes to Qaroz_0, Wood Seller at index 2 goes to Qaroz_2, and Child at
            // index 6 goes to Qaroz_6.
            System.Collections.Generic.List<Character> QarozTeleporting = new System.Collections.Generic.List<Character>();
            QarozTeleporting.Add(Character.GetCharacter("Elder"));
            QarozTeleporting.Add(Character.GetCharacter("Sheriff"));
            QarozTeleporting.Add(Character.GetCharacter("Wood Seller"));
            QarozTeleporting.Add(Character.GetCharacter("Worker"));
            QarozTeleporting.Add(Character.GetCharacter("Woman"));
            QarozTeleporting.Add(Character.GetCharacter("Sea Diver"));
            QarozTeleporting.Add(Character.GetCharacter("Child"));

            for(int i =0;i < QarozTeleporting.Count;i++)
            {
                Transform target = GameManager.Get().GetMark("Qaroz_" + i);
                // Teleport takes the mark's rotation as well as its position. Wandering is stopped
                // for each character, and event 9 restarts it for the same seven.
                QarozTeleporting[i].GetComponent<CharMovement>().Teleport(target.position, target.rotation);
                QarozTeleporting[i].GetComponent<AIController>().StopWander();
            }

            GameManager.Get().ClearTargetMarks();
            GameManager.Get().AddTargetMark(new TargetMark("GoToSquare", GameManager.Get().currentLocation.locationName, TriggerManager.Get().GetTriggerByID(2).transform.position));
            GameManager.Get().UpdateTargetMarks();
            // Trigger 2 is armed with event 8 after its mark is set; event 8 empties it first
            // thing.
            TriggerManager.Get().GetTriggerByID(2).data.eventIDIndexes = new int[] { 8 };
            GameManager.Get().AutoSave();
        }),

        new GameEvent(8, delegate (object[] a) {
            TriggerManager.Get().GetTriggerByID(2).data.eventIDIndexes = new int[0];
            GameManager.Get().ClearTargetMarks();
            GameManager.Get().UpdateTargetMarks();
            // CS_07 is opened with Sevan and Elders, the array at the end of this call; the
            // four-character array further down belongs to CS_08.
            GameManager.Get().OpenDialog("CS_07", delegate {
                GameManager.Get().OpenSplash(6, delegate {
                    GameManager.Get().OpenMiniGame("TrueStory", delegate {
                        GameManager.Get().OpenSplash(7, delegate
                        {
                            Player.GetPlayer().data.questList.Check("TrueStory");
                            GameManager.Get().diaryNotification.Notify();
                            GameManager.Get().OpenDialog("CS_08", delegate
                            {
                                GameManager.Get().BlockPlayer();
                                // GetMark returns a Transform, so .transform here is the same
                                // object.
                                GameManager.Get().Cam.GetComponent<CameraFollow>().Focus(GameManager.Get().GetMark("SettlmentM").transform.position, 18, delegate {
                                    DynamicObjectManager.Get().GetObject("Improvmentals").Modify(5);
                                    AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Renovation"));
                                    EventManager.Get().ExecuteEventDelayed(new EventFunction(c =>
                                    {
                                        GameManager.Get().Fade(new Color(0.9f, 0.9f, 0.9f), delegate {
                                            DynamicObjectManager.Get().GetObject("Settlment").Modify(1);
                                            EventManager.Get().ExecuteEventDelayed(new EventFunction(b => {
                                                GameManager.Get().Cam.GetComponent<CameraFollow>().UnFocus();
                                                DynamicObjectManager.Get().GetObject("Improvmentals").Modify(0);
                                                GameManager.Get().UnBlockPlayer();
                                                EventManager.Get().ExecuteEvent(9);
                                            }), 5);
                                        });
                                    }), 2);
                                });
                            }, new SerializableCharacter[4]
                                    {
                                        CharacterManager.LoadCharacter("Sevan"),
                                        CharacterManager.LoadCharacter("Elders"),
                                        CharacterManager.LoadCharacter("Sheriff"),
                                        CharacterManager.LoadCharacter("Horas")
                                    });
                    });
                });
                // This save runs once TrueStory has been opened inside splash 6's callback; event
                // 9 saves again at the end of the chain.
                GameManager.Get().AutoSave();
                });
            }, new SerializableCharacter[2]
            {
                                        CharacterManager.LoadCharacter("Sevan"),
                                        CharacterManager.LoadCharacter("Elders"),
            });
        }),

        new GameEvent(9, delegate(object[] a) {
            // These are the same seven characters as in event 7. Only wandering is restarted, with
            // no point list and no teleport away from the Qaroz marks.
            System.Collections.Generic.List<Character> QarozTeleporting = new System.Collections.Generic.List<Character>();
            QarozTeleporting.Add(Character.GetCharacter("Elder"));
            QarozTeleporting.Add(Character.GetCharacter("Sheriff"));
            QarozTeleporting.Add(Character.GetCharacter("Wood Seller"));
            QarozTeleporting.Add(Character.GetCharacter("Worker"));
            QarozTeleporting.Add(Character.GetCharacter("Woman"));
            QarozTeleporting.Add(Character.GetCharacter("Sea Diver"));
            QarozTeleporting.Add(Character.GetCharacter("Child"));
            for (int i = 0; i < QarozTeleporting.Count; i++)
            {
                // Wandering resumes with no point list, unlike the grave points given to the Ghost
                // in event 2.
                QarozTeleporting[i].GetComponent<AIController>().StartWander();
            }

            GameManager.Get().ClearTargetMarks();
            // The mark label differs from event 3's, but it points at the same trigger 1 position,
            // which is re-armed below with event 10.
            GameManager.Get().AddTargetMark(new TargetMark("GoToForestCU", GameManager.Get().currentLocation.locationName, TriggerManager.Get().GetTriggerByID(1).transform.position));
            GameManager.Get().UpdateTargetMarks();
            TriggerManager.Get().GetTriggerByID(1).data.eventIDIndexes = new int[] { 10 };
            GameManager.Get().AutoSave();
        }),

        new GameEvent(10, delegate (object[] a) {
            TriggerManager.Get().GetTriggerByID(1).data.eventIDIndexes = new int[0];
            GameManager.Get().ClearTargetMarks();
            GameManager.Get().UpdateTargetMarks();
            // CS_09 pairs Sevan with MrNoOne, unlike most dialogs in this table, which use Grand;
            // that array is the last argument of this call.
            GameManager.Get().OpenDialog("CS_09", delegate {
                GameManager.Get().OpenSplash(8, delegate {
                    GameManager.Get().OpenMiniGame("CatchUran", delegate {
                        GameManager.Get().OpenSplash(9, delegate
                        {
                            Player.GetPlayer().data.questList.Check("CatchUran");
                            GameManager.Get().diaryNotification.Notify();
                            Transform spawn = GameManager.Get().GetMark("UranSpawnPoint");
                            // Uran is added to Level_1 by name rather than through
                            // currentLocation. AddCharacter returns its Data, whose instance is
                            // set to follow the player.
                            Character.Data uranData = CharacterManager.Get().AddCharacter("Uran", "Level_1", spawn.position, spawn.rotation);
                            uranData.instance.GetComponent<CharMovement>().Follow(Player.GetPlayer().transform);
                            GameManager.Get().OpenDialog("CS_10", delegate
                            {
                                GameManager.Get().OpenDialog("CS_11", delegate
                                {
                                    GameManager.Get().ClearTargetMarks();
                                    GameManager.Get().AddTargetMark(new TargetMark("GoToSquare1", GameManager.Get().currentLocation.locationName, TriggerManager.Get().GetTriggerByID(3).transform.position));
                                    GameManager.Get().UpdateTargetMarks();
                                    // Trigger 3 is armed with event 12 only after CS_10 and CS_11
                                    // have both closed.
                                    TriggerManager.Get().GetTriggerByID(3).data.eventIDIndexes = new int[] { 12 };
                                    GameManager.Get().AutoSave();
                                }, new SerializableCharacter[2]
                                {
                                    CharacterManager.LoadCharacter("Sevan"),
                                    CharacterManager.LoadCharacter("Grand")
                                });
                            }, new SerializableCharacter[2]
                            {
                                CharacterManager.LoadCharacter("Sevan"),
                                CharacterManager.LoadCharacter("Grand")
                            });
                        });
                    });
                // Runs once CatchUran has been opened inside splash 8's callback, ahead of Uran's
                // spawn, which happens in the completion chain.
                GameManager.Get().AutoSave();
                    });
                }, new SerializableCharacter[2]
                {
                    CharacterManager.LoadCharacter("Sevan"),
                    CharacterManager.LoadCharacter("MrNoOne")
                });
        }),

        new GameEvent(12, delegate (object[] a) {
            // Trigger 3 is emptied before the splash, so it no longer lists event 12 while the
            // University sequence plays.
            TriggerManager.Get().GetTriggerByID(3).data.eventIDIndexes = new int[0];
            GameManager.Get().ClearTargetMarks();
            GameManager.Get().UpdateTargetMarks();
            GameManager.Get().OpenSplash(10, delegate {
                GameManager.Get().OpenMiniGame("University", delegate {
                    GameManager.Get().OpenSplash(11, delegate {
                        GameManager.Get().OpenDialog("MG_06", delegate {

                            // Here the quest is checked in MG_06's callback, before the camera
                            // moves. Event 16, by contrast, checks its quest inside the fade
                            // callback.
                            Player.GetPlayer().data.questList.Check("University");
                            GameManager.Get().diaryNotification.Notify();

                            GameManager.Get().BlockPlayer();
                            // Focus is on Goverment's position, and after the fade both the
                            // University and Goverment objects switch to state 1.
                            GameManager.Get().Cam.GetComponent<CameraFollow>().Focus(DynamicObject.GetDynamicObject("Goverment").transform.position, 18, delegate {
                                DynamicObjectManager.Get().GetObject("Improvmentals").Modify(3);
                                AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Renovation"));
                                EventManager.Get().ExecuteEventDelayed(new EventFunction(c =>
                                {
                                    GameManager.Get().Fade(new Color(0.9f, 0.9f, 0.9f), delegate {
                                        DynamicObjectManager.Get().GetObject("University").Modify(1);
                                        DynamicObjectManager.Get().GetObject("Goverment").Modify(1);
                                        EventManager.Get().ExecuteEventDelayed(new EventFunction(b =>
                                        {
                                            GameManager.Get().Cam.GetComponent<CameraFollow>().UnFocus();

                                            DynamicObjectManager.Get().GetObject("Improvmentals").Modify(0);

                                            GameManager.Get().UnBlockPlayer();
                                            EventManager.Get().ExecuteEvent(13);
                                        }), 5);
                                    });
                                }), 2);
                            });
                        }, new SerializableCharacter[2]
                        {
                            CharacterManager.LoadCharacter("Sevan"),
                            CharacterManager.LoadCharacter("Grand")
                        });
                    });
                });
                // This save is reached once the University minigame has opened; event 13 saves
                // again after its three dialogs.
                GameManager.Get().AutoSave();
            });
        }),

        new GameEvent(13, delegate (object[] a) {
            // Three dialogs play back to back, each with a different companion: Grand, then Priest
            // Helper, then Uran. Only the last callback marks trigger 8 and arms it with event 14.
            GameManager.Get().OpenDialog("CS_12", delegate {
                GameManager.Get().OpenDialog("CS_13_0", delegate
                {
                    GameManager.Get().OpenDialog("CS_13_1", delegate
                    {
                        GameManager.Get().ClearTargetMarks();
                        GameManager.Get().AddTargetMark(new TargetMark("GoToForest1", GameManager.Get().currentLocation.locationName, TriggerManager.Get().GetTriggerByID(8).transform.position));
                        GameManager.Get().UpdateTargetMarks();
                        TriggerManager.Get().GetTriggerByID(8).data.eventIDIndexes = new int[] { 14 };
                        GameManager.Get().AutoSave();
                    }, new SerializableCharacter[2]
                    {
                        CharacterManager.LoadCharacter("Sevan"),
                        CharacterManager.LoadCharacter("Uran")
                    });
                }, new SerializableCharacter[2]
                {
                    CharacterManager.LoadCharacter("Sevan"),
                    CharacterManager.LoadCharacter("Priest Helper")
                });
            }, new SerializableCharacter[2]
            {
                CharacterManager.LoadCharacter("Sevan"),
                CharacterManager.LoadCharacter("Grand")
            });
        }),

        new GameEvent(14, delegate(object[] a) {
            // Trigger 8 is emptied at once, so it no longer lists event 14 while the RoadToVillage
            // chain plays.
            TriggerManager.Get().GetTriggerByID(8).data.eventIDIndexes = new int[0];
            GameManager.Get().ClearTargetMarks();
            GameManager.Get().UpdateTargetMarks();
            GameManager.Get().OpenSplash(12, delegate {
                GameManager.Get().OpenMiniGame("RoadToVillage", delegate {
                    GameManager.Get().OpenSplash(13, delegate {

                        Player.GetPlayer().data.questList.Check("RoadToVillige");
                        GameManager.Get().diaryNotification.Notify();

                        // CS_14 with Uran, CS_15 with Grand and CS_16 with Uran and Priest Helper
                        // run in turn. The renovation starts only from CS_16's callback.
                        GameManager.Get().OpenDialog("CS_14", delegate {
                            GameManager.Get().OpenDialog("CS_15", delegate {
                                GameManager.Get().OpenDialog("CS_16", delegate {
                                    GameManager.Get().BlockPlayer();
                                    // Focus is on the FishShops object, and Improvmentals takes
                                    // state 2; event 42 sets FishShops to 1 again in the final
                                    // location.
                                    GameManager.Get().Cam.GetComponent<CameraFollow>().Focus(DynamicObject.GetDynamicObject("FishShops").transform.position, 18, delegate {
                                        DynamicObjectManager.Get().GetObject("Improvmentals").Modify(2);
                                        AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Renovation"));
                                        EventManager.Get().ExecuteEventDelayed(new EventFunction(c =>
                                        {
                                            GameManager.Get().Fade(new Color(0.9f, 0.9f, 0.9f), delegate {
                                                DynamicObjectManager.Get().GetObject("FishShops").Modify(1);
                                                EventManager.Get().ExecuteEventDelayed(new EventFunction(b => {
                                                    GameManager.Get().Cam.GetComponent<CameraFollow>().UnFocus();

                                                    DynamicObjectManager.Get().GetObject("Improvmentals").Modify(0);

                                                    GameManager.Get().UnBlockPlayer();
                                                    EventManager.Get().ExecuteEvent(15);
                                                }), 5);
                                            });
                                        }), 2);
                                    });
                                },new SerializableCharacter[3]
                                    {
                                        CharacterManager.LoadCharacter("Sevan"),
                                        CharacterManager.LoadCharacter("Uran"),
                                        CharacterManager.LoadCharacter("Priest Helper")
                                    });
                            }, new SerializableCharacter[2]
                            {
                                CharacterManager.LoadCharacter("Sevan"),
                                CharacterManager.LoadCharacter("Grand")
                            });
                        }, new SerializableCharacter[2]
                        {
                            CharacterManager.LoadCharacter("Sevan"),
                            CharacterManager.LoadCharacter("Uran")
                        });
                    });
                });
                // This save is reached once RoadToVillage has opened; event 15 saves again when
                // the chain reaches it.
                GameManager.Get().AutoSave();
            });
        }),

        new GameEvent(15, delegate (object[] a) {
            GameManager.Get().ClearTargetMarks();
            // Event 15 sets the path to trigger 4 and arms it with event 16. It then places Priest
            // Helper at ProffesorPosition in the current location; event 43 adds the same
            // character again at ProffesorPositionEnd.
            GameManager.Get().AddTargetMark(new TargetMark("GoToRail", GameManager.Get().currentLocation.locationName, TriggerManager.Get().GetTriggerByID(4).transform.position));
            GameManager.Get().UpdateTargetMarks();
            TriggerManager.Get().GetTriggerByID(4).data.eventIDIndexes = new int[] { 16 };

            Transform professor = GameManager.Get().GetMark("ProffesorPosition");
            CharacterManager.Get().AddCharacter("Priest Helper", GameManager.Get().currentLocation.locationName, professor.position, professor.rotation);
            GameManager.Get().AutoSave();
        }),

        new GameEvent(16,delegate (object[] a) {
            GameManager.Get().ClearTargetMarks();
            GameManager.Get().UpdateTargetMarks();
            // Trigger 4 is emptied here after the marks. Event 21 later points a mark at trigger 4
            // again but does not re-arm it.
            TriggerManager.Get().GetTriggerByID(4).data.eventIDIndexes = new int[0];
            GameManager.Get().OpenSplash(14, delegate {
                GameManager.Get().OpenMiniGame("RailWay", delegate {
                    GameManager.Get().OpenSplash(15, delegate {
                        GameManager.Get().OpenDialog("MG_08", delegate {
                            GameManager.Get().BlockPlayer();
                            // Focus uses 12 here, as in event 21, and the RollerPoint mark. Inside
                            // the fade the Roller changes, and the Cart moves to state 4 in the
                            // same step.
                            GameManager.Get().Cam.GetComponent<CameraFollow>().Focus(GameManager.Get().GetMark("RollerPoint").position, 12, delegate {
                                DynamicObjectManager.Get().GetObject("Improvmentals").Modify(6);
                                AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Renovation"));
                                EventManager.Get().ExecuteEventDelayed(new EventFunction(c =>
                                {
                                    GameManager.Get().Fade(new Color(0.9f, 0.9f, 0.9f), delegate {
                                        DynamicObjectManager.Get().GetObject("Roller").Modify(1);
                                        // Cart states are set by number in several places: 4 here
                                        // and in event 21, 3 in event 18, 2 in event 20.
                                        DynamicObject.GetDynamicObject("Cart").Modify(4);

                                        // The RailWay quest is checked inside the fade callback,
                                        // not from the MG_08 callback as in event 12.
                                        Player.GetPlayer().data.questList.Check("RailWay");
                                        GameManager.Get().diaryNotification.Notify();

                                        EventManager.Get().ExecuteEventDelayed(new EventFunction(b => {
                                            GameManager.Get().Cam.GetComponent<CameraFollow>().UnFocus();

                                            DynamicObjectManager.Get().GetObject("Improvmentals").Modify(0);
                                            GameManager.Get().UnBlockPlayer();
                                            EventManager.Get().ExecuteEvent(17);
                                        }), 5);
                                    });
                                }), 2);
                            });
                        }, new SerializableCharacter[2]
                        {
                            CharacterManager.LoadCharacter("Sevan"),
                            CharacterManager.LoadCharacter("Grand")
                        });
                    });
                });
                // This save follows the opening of RailWay in splash 14's callback; event 18 saves
                // again after it removes Uran.
                GameManager.Get().AutoSave();
            });
        }),

        new GameEvent(17, delegate(object[] a) {
            // Event 17 only plays CS_18_0 and hands on to event 18 from its callback.
            GameManager.Get().OpenDialog("CS_18_0", delegate {
                EventManager.Get().ExecuteEvent(18);
            }, new SerializableCharacter[2]
            {
                CharacterManager.LoadCharacter("Sevan"),
                CharacterManager.LoadCharacter("Priest Helper")
            });
        }),

        new GameEvent(18, delegate(object[] a) {
            // Uran leaves the scene here. From now on it appears only in dialogue portraits until
            // event 43 spawns it again.
            CharacterManager.Get().DeleteCharacter(CharacterManager.Get().GetCharacter("Uran"));
            // The cart moves from state 4 to state 3. The mark points at trigger 5, while the
            // trigger armed now is 6, with event 19; event 20 later arms trigger 5 with event 21.
            DynamicObject.GetDynamicObject("Cart").Modify(3);
            GameManager.Get().ClearTargetMarks();
            GameManager.Get().AddTargetMark(new TargetMark("GoToLab", GameManager.Get().currentLocation.locationName, TriggerManager.Get().GetTriggerByID(5).transform.position));
            GameManager.Get().UpdateTargetMarks();
            TriggerManager.Get().GetTriggerByID(6).data.eventIDIndexes = new int[] { 19 };
            GameManager.Get().AutoSave();
        }),

        new GameEvent(19,delegate(object[] a) {
            // CS_18_1 shows Sevan, Uran and Priest Helper, then hands on to event 20.
            GameManager.Get().OpenDialog("CS_18_1", delegate {
                EventManager.Get().ExecuteEvent(20);
            },new SerializableCharacter[3]
            {
                CharacterManager.LoadCharacter("Sevan"),
                CharacterManager.LoadCharacter("Uran"),
                CharacterManager.LoadCharacter("Priest Helper")
            });
        }),

        new GameEvent(20,delegate(object[] a) {
            // Trigger 6 is emptied here rather than in event 19. The cart goes to state 2, and
            // trigger 5 is armed only after CS_19 closes.
            TriggerManager.Get().GetTriggerByID(6).data.eventIDIndexes = new int[0];
            GameManager.Get().OpenDialog("CS_19", delegate {
                DynamicObject.GetDynamicObject("Cart").Modify(2);
                TriggerManager.Get().GetTriggerByID(5).data.eventIDIndexes = new int[] { 21 };
                GameManager.Get().AutoSave();
            },new SerializableCharacter[2]
            {
                CharacterManager.LoadCharacter("Sevan"),
                CharacterManager.LoadCharacter("Grand")
            });
        }),

        new GameEvent(21,delegate (object[] a) {
            TriggerManager.Get().GetTriggerByID(5).data.eventIDIndexes = new int[0];
            // Sheriff is moved to GhostTpTo, where the Ghost stood after event 2, and wanders
            // between that mark and KanepiMot.
            Character.GetCharacter("Sheriff").GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("GhostTpTo").position);

            Character.GetCharacter("Sheriff").GetComponent<AIController>().StartWander(new Vector3[] {
                GameManager.Get().GetMark("GhostTpTo").position,
                GameManager.Get().GetMark("KanepiMot").position
            });
            
            // Bridge changes state before the camera moves, unlike the renovated objects, which
            // change inside the fade callback.
            DynamicObject.GetDynamicObject("Bridge").Modify(1);
            GameManager.Get().BlockPlayer();
            GameManager.Get().Cam.GetComponent<CameraFollow>().Focus(GameManager.Get().GetMark("BushPoint").position, 12, delegate {
                DynamicObjectManager.Get().GetObject("Improvmentals").Modify(7);
                AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/RenovationMagic"));
                EventManager.Get().ExecuteEventDelayed(new EventFunction(c =>
                {
                    GameManager.Get().Fade(new Color(0.9f, 0.9f, 0.9f), delegate {
                        DynamicObjectManager.Get().GetObject("Bushes").Modify(1);
                        EventManager.Get().ExecuteEventDelayed(new EventFunction(b => {
                            GameManager.Get().Cam.GetComponent<CameraFollow>().UnFocus();

                            DynamicObjectManager.Get().GetObject("Improvmentals").Modify(0);

                            GameManager.Get().UnBlockPlayer();
                            // After the renovation the cart returns to state 4 and
                            // ReactorEnterance goes to state 1; event 42 sets ReactorEnterance
                            // back to 0.
                            DynamicObject.GetDynamicObject("Cart").Modify(4);

                            DynamicObject.GetDynamicObject("ReactorEnterance").Modify(1);

                            GameManager.Get().ClearTargetMarks();
                            // No trigger is armed and no next event is run here; the mark only
                            // points at trigger 4, which event 16 emptied.
                            GameManager.Get().AddTargetMark(new TargetMark("GoToLab", GameManager.Get().currentLocation.locationName, TriggerManager.Get().GetTriggerByID(4).transform.position));
                            GameManager.Get().UpdateTargetMarks();
                            
                            GameManager.Get().AutoSave();
                        }), 5);
                    });
                }), 2);
            });
        }),

        // === LAB ===

        new GameEvent(48,delegate (object[] args) {
            // Each lab event opens one CS_20 dialog with Sevan and MrNoOne and empties one trigger
            // right after. The pairs are 48 with trigger 30, 49 with 31, 50 with 32, 52 with 33,
            // 53 with 34 and 54 with 35.
            GameManager.Get().OpenDialog("CS_20_0", new SerializableCharacter[2] { CharacterManager.LoadCharacter("Sevan"), CharacterManager.LoadCharacter("MrNoOne") });
            TriggerManager.Get().GetTriggerByID(30).data.eventIDIndexes = new int[0];
        }),
        new GameEvent(49,delegate(object[] args) {
            GameManager.Get().OpenDialog("CS_20_1", new SerializableCharacter[2] { CharacterManager.LoadCharacter("Sevan"), CharacterManager.LoadCharacter("MrNoOne") });
            TriggerManager.Get().GetTriggerByID(31).data.eventIDIndexes = new int[0];
        }),
        new GameEvent(50,delegate(object[] args) {
            GameManager.Get().OpenDialog("CS_20_2", new SerializableCharacter[2] { CharacterManager.LoadCharacter("Sevan"), CharacterManager.LoadCharacter("MrNoOne") });
            TriggerManager.Get().GetTriggerByID(32).data.eventIDIndexes = new int[0];
        }),
        new GameEvent(51,delegate(object[] args) {
            GameManager.Get().OpenDialog("CS_20_3", new SerializableCharacter[2] { CharacterManager.LoadCharacter("Sevan"), CharacterManager.LoadCharacter("MrNoOne") });
            // Event 51 empties trigger 31, the same trigger event 49 empties. Event 45 re-arms
            // trigger 31 with event 51 when the first crystal is picked, so that trigger carries
            // two dialogs in turn.
            TriggerManager.Get().GetTriggerByID(31).data.eventIDIndexes = new int[0];
        }),
        new GameEvent(52,delegate(object[] args) {
            GameManager.Get().OpenDialog("CS_20_4", new SerializableCharacter[2] { CharacterManager.LoadCharacter("Sevan"), CharacterManager.LoadCharacter("MrNoOne") });
            TriggerManager.Get().GetTriggerByID(33).data.eventIDIndexes = new int[0];
        }),
        new GameEvent(53, delegate (object[] args) {
            GameManager.Get().OpenDialog("CS_20_5", new SerializableCharacter[2] { CharacterManager.LoadCharacter("Sevan"), CharacterManager.LoadCharacter("MrNoOne") });
            TriggerManager.Get().GetTriggerByID(34).data.eventIDIndexes = new int[0];
        }),
        new GameEvent(54, delegate (object[] args) {
            GameManager.Get().OpenDialog("CS_20_6", new SerializableCharacter[2] { CharacterManager.LoadCharacter("Sevan"), CharacterManager.LoadCharacter("MrNoOne") });
            TriggerManager.Get().GetTriggerByID(35).data.eventIDIndexes = new int[0];
        }),

        // Prepare Grabbing
        new GameEvent(29,delegate(object[] args) {
            // Creates CrystalCount at 0 only when it is missing. Events 30, 31, 32 and 34 run this
            // first because they read the key through the indexer and cast it to int, which needs
            // the key present.
            if (!Player.GetPlayer().GetComponent<Character>().data.memory.ContainsKey("CrystalCount"))
            {
                Player.GetPlayer().GetComponent<Character>().data.memory.Add("CrystalCount", 0);
            }
        }),

        // Grabbing PEDESTAL 1
        new GameEvent(30,delegate(object[] args) {
            // Pedestal toggle. An empty pedestal (mod 0) takes a crystal only if the count is
            // above 0, and a filled one always gives it back. With a count of 1 and an empty
            // pedestal, the count becomes 0 and mod 1; a second run gives count 1 and mod 0.
            EventManager.Get().ExecuteEvent(29);

            Character.Data playerData = Player.GetPlayer().GetComponent<Character>().data;

            if(DynamicObject.GetDynamicObject("Crystal_0").data.mod == 0)
            {
                // With no crystals in hand nothing changes here, but event 33 still runs below and
                // saves.
                if((int)playerData.memory["CrystalCount"] > 0)
                {
                    DynamicObject.GetDynamicObject("Crystal_0").Modify(1);
                    // The count is read, cast to int, changed and written back under the same key,
                    // since the stored value needs the cast before arithmetic.
                    playerData.memory["CrystalCount"] = (int)playerData.memory["CrystalCount"] - 1;
                    AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Crystal_Put"));
                }
            }
            else
            {
                DynamicObject.GetDynamicObject("Crystal_0").Modify(0);
                playerData.memory["CrystalCount"] = (int)playerData.memory["CrystalCount"] + 1;
                AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Crystal_Pick"));
            }

            // Event 33 runs after every press, whether or not a crystal moved, to recompute
            // HallPortal's state.
            EventManager.Get().ExecuteEvent(33);
        }),

        // Grabbing PEDESTAL 2
        new GameEvent(31,delegate(object[] args) {
            // The same toggle as event 30, applied to Crystal_1, which counts as 2 in event 33.
            EventManager.Get().ExecuteEvent(29);

            Character.Data playerData = Player.GetPlayer().GetComponent<Character>().data;

            if (DynamicObject.GetDynamicObject("Crystal_1").data.mod == 0)
            {
                if ((int)playerData.memory["CrystalCount"] > 0)
                {
                    DynamicObject.GetDynamicObject("Crystal_1").Modify(1);
                    playerData.memory["CrystalCount"] = (int)playerData.memory["CrystalCount"] - 1;
                    AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Crystal_Put"));
                }
            }
            else
            {
                DynamicObject.GetDynamicObject("Crystal_1").Modify(0);
                playerData.memory["CrystalCount"] = (int)playerData.memory["CrystalCount"] + 1;
                AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Crystal_Pick"));
            }

            EventManager.Get().ExecuteEvent(33);
        }),

        // Grabbing PEDESTAL 3
        new GameEvent(32,delegate(object[] args) {

            // The same toggle as event 30, applied to Crystal_2, which counts as 4 in event 33.
            EventManager.Get().ExecuteEvent(29);

            Character.Data playerData = Player.GetPlayer().GetComponent<Character>().data;

            if (DynamicObject.GetDynamicObject("Crystal_2").data.mod == 0)
            {
                if ((int)playerData.memory["CrystalCount"] > 0)
                {
                    DynamicObject.GetDynamicObject("Crystal_2").Modify(1);
                    playerData.memory["CrystalCount"] = (int)playerData.memory["CrystalCount"] - 1;
                    AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Crystal_Put"));
                }
            }
            else
            {
                DynamicObject.GetDynamicObject("Crystal_2").Modify(0);
                playerData.memory["CrystalCount"] = (int)playerData.memory["CrystalCount"] + 1;
                AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Crystal_Pick"));
            }

            EventManager.Get().ExecuteEvent(33);
        }),

        // Check Crystals
        new GameEvent(33,delegate(object[] args) {
            int crystal0 = DynamicObject.GetDynamicObject("Crystal_0").data.mod;
            int crystal1 = DynamicObject.GetDynamicObject("Crystal_1").data.mod * 2;
            int crystal2 = DynamicObject.GetDynamicObject("Crystal_2").data.mod * 4;
            // Each pedestal contributes one bit: Crystal_0 is bit 1, Crystal_1 is bit 2 and
            // Crystal_2 is bit 4. This only works while each mod is 0 or 1, which is all events 30
            // to 32 ever set. For example, with crystals on pedestals 0 and 2,
            // crystal0|crystal1|crystal2 is 1|0|4 = 5.
            // The value is 7 only when all three are placed.
            if ((crystal0 | crystal1 | crystal2) == 7)
            {
                Character.Data playerData = Player.GetPlayer().GetComponent<Character>().data;
                // The TalkedAboutCrystals key is added right after CS_20_7 opens, so completing
                // the set again later skips the dialog.
                if(!playerData.memory.ContainsKey("TalkedAboutCrystals"))
                {
                    GameManager.Get().OpenDialog("CS_20_7", new SerializableCharacter[2] { CharacterManager.LoadCharacter("Sevan"), CharacterManager.LoadCharacter("MrNoOne") });
                    playerData.memory.Add("TalkedAboutCrystals", true);
                }
            }

            // HallPortal gets the combined value even below 7, so Modify is called with one of 0
            // to 7, one value per mix of placed crystals.
            DynamicObject.GetDynamicObject("HallPortal").Modify(crystal0 | crystal1 | crystal2);
            // Saves on every call, including when the set is incomplete.
            GameManager.Get().AutoSave();
        }),

        new GameEvent(34, delegate (object[] args) {
                // Adds one crystal without touching any pedestal, after event 29 makes sure the
                // key exists. Nothing here caps the count.
                EventManager.Get().ExecuteEvent(29);

                Character.Data playerData = Player.GetPlayer().GetComponent<Character>().data;

                playerData.memory["CrystalCount"] = (int)playerData.memory["CrystalCount"] + 1;
                AudioManager.Get().Play(Resources.Load<AudioClip>("Audio/Crystal_Pick"));
                GameManager.Get().AutoSave();
        }),

        // Gear Puzzle
        new GameEvent(35,delegate(object[] args) {
            // Solving Gears_0 sets GearMG_0 and RedRoomPortal to state 1; event 38 does the same
            // for Gears_1, GearMG_1 and BridgePortal.
            GameManager.Get().OpenMiniGame("Gears_0", delegate {
                DynamicObject.GetDynamicObject("GearMG_0").Modify(1);
                DynamicObject.GetDynamicObject("RedRoomPortal").Modify(1);
                GameManager.Get().AutoSave();
            });
            // This save runs as the gear minigame opens. The save in its callback records the solved
            // state only after the minigame finishes.
            GameManager.Get().AutoSave();
        }),

        // Give Me Cool Position in Green Room
        new GameEvent(36,delegate (object[] args) {
            // The player is blocked, and the teleport, camera reposition and unblock all run in
            // the fade callback. Events 37, 39 and 40 repeat this with the redm, crim and mainm
            // marks.
            GameManager.Get().BlockPlayer();
            GameManager.Get().Fade(delegate {
                Player.GetPlayer().GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("greenm").position);
                GameManager.Get().Cam.GetComponent<CameraFollow>().Positionate();
                GameManager.Get().UnBlockPlayer();
            });
        }),

        // Same Thing
        new GameEvent(37,delegate(object[] args) {
            GameManager.Get().BlockPlayer();
            // Here UnBlockPlayer comes before Positionate, the reverse of events 36, 39 and 40;
            // both still run in the same fade callback.
            GameManager.Get().Fade(delegate {
                Player.GetPlayer().GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("redm").position);
                GameManager.Get().UnBlockPlayer();
                GameManager.Get().Cam.GetComponent<CameraFollow>().Positionate();
            });
        }),

        // Gear Puzzle
        new GameEvent(38,delegate(object[] args) {
            GameManager.Get().OpenMiniGame("Gears_1", delegate {
                DynamicObject.GetDynamicObject("GearMG_1").Modify(1);
                DynamicObject.GetDynamicObject("BridgePortal").Modify(1);
                GameManager.Get().AutoSave();
            });
            // As in event 35: a save on opening, and a separate save inside the completion callback.
            GameManager.Get().AutoSave();
        }),

        new GameEvent(39,delegate(object[] args) {
            GameManager.Get().BlockPlayer();
            GameManager.Get().Fade(delegate {
                Player.GetPlayer().GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("crim").position);
                GameManager.Get().Cam.GetComponent<CameraFollow>().Positionate();
                GameManager.Get().UnBlockPlayer();
            });
        }),

        new GameEvent(40,delegate(object[] args) {
            GameManager.Get().BlockPlayer();
            GameManager.Get().Fade(delegate {
                Player.GetPlayer().GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("mainm").position);
                GameManager.Get().Cam.GetComponent<CameraFollow>().Positionate();
                GameManager.Get().UnBlockPlayer();
            });
        }),

        new GameEvent(43,delegate(object[] args) {
            // Trigger 12 is emptied first. playerMovement is fetched once and reused inside the
            // delayed step.
            TriggerManager.Get().GetTriggerByID(12).data.eventIDIndexes = new int[0];
            CharMovement playerMovement = Player.GetPlayer().GetComponent<CharMovement>();
            // The player's movement is stopped before the cutscene, and again after the
            // first dialogue and the delay.
            playerMovement.Stop();
            Transform professor = GameManager.Get().GetMark("ProffesorPositionEnd");
            // Priest Helper is added at ProffesorPositionEnd in the current location before any
            // dialog opens.
            CharacterManager.Get().AddCharacter("Priest Helper", GameManager.Get().currentLocation.locationName, professor.position, professor.rotation);
            GameManager.Get().OpenDialog("CS_19_0", delegate {
                // After CS_19_0 there is a delay of 1 before CS_19_clap, whose character array
                // holds MrNoOne twice.
                EventManager.Get().ExecuteEventDelayed(new EventFunction(a =>
                {
                    playerMovement.Stop();
                    GameManager.Get().OpenDialog("CS_19_clap", delegate {
                        // Priest Helper walks to PriestStand, and its arrival callback returns
                        // TalkTo's result for CS_21_0. CS_21_0's callback sets UranPortal to 1 and
                        // waits 4 before Uran appears.
                        Character.GetCharacter("Priest Helper").GetComponent<CharMovement>().MoveTo(GameManager.Get().GetMark("PriestStand").position,false,delegate (object[] f) {
                            return Character.GetCharacter("Priest Helper").TalkTo(Player.GetPlayer().GetComponent<Character>(), "CS_21_0", delegate {
                                DynamicObject.GetDynamicObject("UranPortal").Modify(1);
                                EventManager.Get().ExecuteEventDelayed(new EventFunction(c =>
                                {
                                    Transform spawn = GameManager.Get().GetMark("UranSpawnLab");
                                    // Uran is added to TheEnd, and the local uran holds the
                                    // instance used for both walks and the removal; TalkTo looks
                                    // the character up by name instead.
                                    Character uran = CharacterManager.Get().AddCharacter("Uran", "TheEnd", spawn.position, spawn.rotation).instance;
                                    uran.GetComponent<CharMovement>().MoveTo(GameManager.Get().GetMark("UranTargetPoint").position, false, delegate (object[] d) {
                                        return Character.GetCharacter("Uran").TalkTo(Player.GetPlayer().GetComponent<Character>(), "CS_21_1", delegate {
                                            // Uran walks back to UranSpawnLab, is removed, and
                                            // UranPortalTrigger goes to state 1. This callback
                                            // returns false, the only MoveTo callback in the table
                                            // that does.
                                            uran.GetComponent<CharMovement>().MoveTo(GameManager.Get().GetMark("UranSpawnLab").position, false, delegate (object[] b) {
                                                CharacterManager.Get().DeleteCharacter(uran);
                                                DynamicObject.GetDynamicObject("UranPortalTrigger").Modify(1);
                                                return false;
                                            });
                                        });
                                    });
                                }), 4);
                            });
                        });
                    },new SerializableCharacter[2]
                    {
                        CharacterManager.LoadCharacter("MrNoOne"),
                        CharacterManager.LoadCharacter("MrNoOne")
                    });
                }), 1);
            },new SerializableCharacter[2]
            {
                CharacterManager.LoadCharacter("Sevan"),
                CharacterManager.LoadCharacter("MrNoOne")
            });
        }),

        new GameEvent(44,delegate(object[] args) {
            // The player's own Character is removed first; the ending then plays through delays,
            // dialogs and minigames.
            CharacterManager.Get().DeleteCharacter(Player.GetPlayer().GetComponent<Character>());
            // ParticleSystem.MainModule is a struct, but its setters write through to the particle
            // system, so turning loop off on this local changes the system on UranPortal's
            // modification at index 1.
            ParticleSystem.MainModule main = DynamicObject.GetDynamicObject("UranPortal").modifications[1].gameObject.GetComponent<ParticleSystem>().main;
            main.loop = false;
            // The delays run 4 before CS_21_2, then 1 before the Ghost spawns with PoofEnd, then 1
            // before CS_21_3.
            EventManager.Get().ExecuteEventDelayed(new EventFunction(a =>
            {
                GameManager.Get().OpenDialog("CS_21_2", delegate {
                    EventManager.Get().ExecuteEventDelayed(new EventFunction(b =>
                    {
                        Transform spawn = GameManager.Get().GetMark("GhostSpawn");
                        DynamicObjectManager.Get().GetObject("PoofEnd").Modify(1);
                        Character ghost = CharacterManager.Get().AddCharacter("Ghost", "TheEnd", spawn.position, spawn.rotation).instance;

                        EventManager.Get().ExecuteEventDelayed(new EventFunction(d =>
                        {
                            GameManager.Get().OpenDialog("CS_21_3", delegate {
                                // Ending_0 and Ending_1 run in turn, and event 42 follows only
                                // from the second one's callback.
                                GameManager.Get().OpenMiniGame("Ending_0", delegate {
                                    GameManager.Get().OpenMiniGame("Ending_1", delegate {
                                        EventManager.Get().ExecuteEvent(42);
                                    });
                                });
                            },new SerializableCharacter[2]
                            {
                                CharacterManager.LoadCharacter("Priest Helper"),
                                CharacterManager.LoadCharacter("Ghost")
                            });
                        }), 1);
                        

                    }),1);
                },new SerializableCharacter[2]
                {
                    CharacterManager.LoadCharacter("MrNoOne"),
                    CharacterManager.LoadCharacter("Priest Helper")
                });
            }), 4);
        }),

        new GameEvent(42,delegate(object[] args) {
            // OpenLocation gets two callbacks. The first updates character data: Sevan's location
            // and the passive dialogue lists. The second works on scene objects through marks and
            // dynamic objects.
            GameManager.Get().OpenLocation("Level_1", delegate {
                CharacterManager.Get().GetCharacter("Sevan").data.existanceLocation = "Level_1";
                // Each assignment replaces that character's passiveDialogueNames with a new array
                // rather than adding to it.
                CharacterManager.Get().GetCharacterData("Child").passiveDialogueNames = new string[] { "RC_00", "RC_05" };
                // Fat Worker is checked for null before use. The other GetCharacterData lookups
                // here are used directly, so those characters must have data.
                if (CharacterManager.Get().GetCharacterData("Fat Worker") != null)
                {
                    CharacterManager.Get().GetCharacterData("Fat Worker").passiveDialogueNames = new string[] { "RC_13" };
                }
                CharacterManager.Get().GetCharacterData("Horas").passiveDialogueNames = new string[] { "RC_07", "RC_14" };
                CharacterManager.Get().GetCharacterData("Sea Diver").passiveDialogueNames = new string[] { "RC_02", "RC_09","RC_11" };
                CharacterManager.Get().GetCharacterData("Sheriff").passiveDialogueNames = new string[] { "RC_12" };
                CharacterManager.Get().GetCharacterData("Woman").passiveDialogueNames = new string[] { "RC_03", "RC_06" };
                CharacterManager.Get().GetCharacterData("Wood Seller").passiveDialogueNames = new string[] { "RC_04" };
                CharacterManager.Get().GetCharacterData("Worker").passiveDialogueNames = new string[] { "RC_01", "RC_10", "RC_17" };
            },delegate {
                Character sevan = CharacterManager.Get().GetCharacter("Sevan");
                sevan.GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("SevanSpawnPointEnd").position);
                // The stored position is set from the same mark as the teleport, so Sevan's data
                // matches where Sevan now stands.
                sevan.data.position = new SerializableVector3(GameManager.Get().GetMark("SevanSpawnPointEnd").position);
                // Uran is added to Level_1 at UranSpawnPointEnd with the mark's rotation and set
                // to follow Sevan rather than the player object.
                Character.Data uran = CharacterManager.Get().AddCharacter("Uran", "Level_1", GameManager.Get().GetMark("UranSpawnPointEnd").position, GameManager.Get().GetMark("UranSpawnPointEnd").rotation);
                uran.instance.GetComponent<CharMovement>().Follow(sevan.transform);
                DynamicObject.GetDynamicObject("ReactorEnterance").Modify(0);
                DynamicObject.GetDynamicObject("FishShops").Modify(1);
                DynamicObject.GetDynamicObject("Reactor").Modify(1);
                DynamicObject.GetDynamicObject("ToReactor").Modify(1);
                // Two quests are checked with no diary notification, and the marks are cleared
                // with none added. No event is started after this save.
                Player.GetPlayer().data.questList.Check("Reactor");
                Player.GetPlayer().data.questList.Check("GrandPa");
                GameManager.Get().ClearTargetMarks();
                GameManager.Get().UpdateTargetMarks();
                GameManager.Get().AutoSave();
            });
        }),


        // Pick Crystals

        new GameEvent(45,delegate(object[] args) {
            // Picking the first crystal also re-arms trigger 31 with event 51.
            DynamicObject.GetDynamicObject("CrystalPick_0").Modify(1);
            TriggerManager.Get().GetTriggerByID(31).data.eventIDIndexes = new int[] { 51 };
        }),
        new GameEvent(46, delegate (object[] args) {
            // Only the pick object changes state here; no trigger is armed.
            DynamicObject.GetDynamicObject("CrystalPick_1").Modify(1);
        }),
        new GameEvent(47, delegate (object[] args) {
            DynamicObject.GetDynamicObject("CrystalPick_2").Modify(1);
            Debug.Log(TriggerManager.Get().GetTriggerByID(31));
            // Reaches the trigger data directly through GetTriggerDataByID and arms trigger 35
            // with event 54, which empties it again.
            TriggerManager.Get().GetTriggerDataByID(35).eventIDIndexes = new int[] { 54 };
        }),


        // DEBUG EVENTS
        new GameEvent(60,delegate(object[] args) {
            // Needs both Sevan and Uran in the scene. It moves them to the rail marks, makes Uran
            // follow Sevan and unblocks input; event 61 does the same with the end marks.
            Character.GetCharacter("Sevan").GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("SevanSpawnPointRail").position);
            Character.GetCharacter("Uran").GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("UranSpawnPointRail").position);
            Character.GetCharacter("Uran").GetComponent<CharMovement>().Follow(Character.GetCharacter("Sevan").transform);
            GameManager.Get().UnBlockPlayer();
        }),

        new GameEvent(61,delegate(object[] args) {
            Character.GetCharacter("Sevan").GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("SevanSpawnPointEnd").position);
            Character.GetCharacter("Uran").GetComponent<CharMovement>().Teleport(GameManager.Get().GetMark("UranSpawnPointEnd").position);
            Character.GetCharacter("Uran").GetComponent<CharMovement>().Follow(Character.GetCharacter("Sevan").transform);
            GameManager.Get().UnBlockPlayer();
        }),



        new GameEvent(121,delegate(object[] args) {
            ((Transform)args[0]).GetComponent<LPWAsset.LowPolyWaterScript>().material.SetColor("_Color", Color.white);
        }),
        new GameEvent(122,delegate(object[] args) {
            // Sets CrystalCount to 3 whether or not the key exists, unlike event 29, which leaves
            // an existing count alone.
            if (!Player.GetPlayer().GetComponent<Character>().data.memory.ContainsKey("CrystalCount"))
            {
                Player.GetPlayer().GetComponent<Character>().data.memory.Add("CrystalCount", 3);
                
            }
            else
            {
                Player.GetPlayer().GetComponent<Character>().data.memory["CrystalCount"] = 3;
            }
        }),
        new GameEvent(123,delegate(object[] args) {
            // The Woman walks to the player's Transform and talks using dialog 123, and the
            // callback returns TalkTo's result; event 124 does the same with Child and CS_17.
            Character.GetCharacter("Woman").GetComponent<CharMovement>().MoveTo(Player.GetPlayer().transform,false,delegate (object[] a) {
                return Character.GetCharacter("Woman").TalkTo(Player.GetPlayer().GetComponent<Character>(), "123");
            });
        }),
        new GameEvent(124,delegate(object[] args) {
            Character.GetCharacter("Child").GetComponent<CharMovement>().MoveTo(Player.GetPlayer().transform, false, delegate (object[] a) {
                return Character.GetCharacter("Child").TalkTo(Player.GetPlayer().GetComponent<Character>(), "CS_17");
            });
        }),

        new GameEvent(125,delegate(object[] a) {
            // Opens MG_06 and then hands on to event 126, which plays MG_01x with a callback that
            // does nothing.
            GameManager.Get().OpenDialog("MG_06", delegate {
                EventManager.Get().ExecuteEvent(126);
            },new SerializableCharacter[2]
            {
                CharacterManager.LoadCharacter("Sevan"),
                CharacterManager.LoadCharacter("Grand")
            });
        }),
        new GameEvent(126,delegate(object[] a) {
            GameManager.Get().OpenDialog("MG_01x", delegate {
                return;
            }, new SerializableCharacter[2]
            {
                CharacterManager.LoadCharacter("Sevan"),
                CharacterManager.LoadCharacter("Grand")
            });
        }),

         new GameEvent(1000, delegate(object[] a) {
             // Running ID 1000 does nothing.
             return;
        }),

    };
}
