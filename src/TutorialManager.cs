/*
 * Runs a step-by-step tutorial overlay built from fading UI widgets. StartTutorial or
 * StartWeaponTutorial opens the root panel and names a first step. Update then, on a single frame,
 * activates that step's widget, fades it in over TransitionTime, starts its looping demo tweens
 * and returns TutorialState to Idle when the fade ends. The GoTo methods move between steps by
 * calling HideAll, which cancels this object's tweens and fades the widgets out. DisableTutorial
 * fades out the State10 or State11 widget and then the root, and saves the matching completion
 * flag.
 */
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
    /// <summary>
    /// The step Update acts on. The Start and GoTo methods write it, and each step's fade-in resets
    /// it to Idle when it finishes.
    /// </summary>
    public TutorialState TutorialState;
    /// <summary>
    /// Only Start sets this, to Idle; Update switches on the TutorialState field, not on this
    /// property.
    /// </summary>
    public TutorialState CurrentTutorialState
    {
        get;
        set;
    }

    public GameObject TutorialRoot;
    public UIWidget State1;
    public UIWidget State2;
    public UIWidget State3;
    public GameObject State3M1;
    public GameObject State3M2;
    public UIWidget State4;
    public UIProgressBar State4M1;
    public UIProgressBar State4M2;
    public GameObject State4M3;

    public UIWidget State5;
    public UIProgressBar State5M1;
    public GameObject State5M2;
    public UILabel State5M3;
    public UIWidget State6;
    public UIProgressBar State6M1;
    public UILabel State6M2;
    public UIWidget State6_1;
    public GameObject State6_1M1;
    public UIProgressBar State6_1M2;
    public UIProgressBar State6_1M3;
    public UILabel State6_1M4;
    public UILabel State6_1M5;

    public UIWidget State7;
    public UIProgressBar State7M1;
    public UILabel State7M2;
    public UIWidget State8;
    public GameObject State8M1;
    public GameObject State8M2;

    public UIWidget State9;

    public UIWidget State10;

    public UIWidget State11;
    public GameObject State11M1;

    
    /// <summary>
    /// Seconds for every widget fade in and out. DisableTutorial chains two fades, so closing takes
    /// twice this value before anything is saved.
    /// </summary>
    public float TransitionTime = 1f;
    
    /// <summary>
    /// Gate that lets each step's setup run only once. Update clears it when a step starts, and
    /// only the State1 fade-out in HideAll and the start of a tutorial set it back to true.
    /// </summary>
    private bool CanAct = true;


    // Use this for initialization
    void Start()
    {
        this.CurrentTutorialState = TutorialState.Idle;
    }

    // Update is called once per frame
    void Update()
    {
        // Each step case runs its setup only while CanAct is set and clears CanAct straight away,
        // so the setup happens on one frame instead of every frame.
        switch (this.TutorialState)
        {
            case TutorialState.State1:
                if (CanAct)
                {
                    CanAct = false;
                    this.State1.gameObject.SetActive(true);
                    // Fades from the widget's current alpha to 1 over TransitionTime, for example
                    // 0 to 1 in 1 s with the default; estimated time keeps the fade running when
                    // Time.timeScale is 0.
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State1.alpha = alpha;
                    },
                    State1.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        // Switching to Idle after the fade leaves the step on screen, and Update
                        // then matches no step case.
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);
                }
                break;
            // This step has only the fade-in and no demo animation, as do State1, State9 and
            // State10.
            case TutorialState.State2:
                if (CanAct)
                {
                    CanAct = false;
                    this.State2.gameObject.SetActive(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State2.alpha = alpha;
                    },
                    State2.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);
                }
                break;
            case TutorialState.State3:
                if (CanAct)
                {
                    CanAct = false;
                    this.State3.gameObject.SetActive(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State3.alpha = alpha;
                    },
                    State3.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);

                    // M1 ping-pongs to local x -380 and back, one second per leg; M2 starts its
                    // ping-pong to x 140 one second later, so the two markers move one leg apart.
                    LeanTween.moveLocalX(State3M1, -380f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();
                    LeanTween.delayedCall(1f, () =>
                    {
                        LeanTween.moveLocalX(State3M2, 140f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();
                    });
                }
                break;
            case TutorialState.State4:
                if (CanAct)
                {
                    CanAct = false;
                    this.State4.gameObject.SetActive(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State4.alpha = alpha;
                    },
                    State4.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);
                    // The marker ping-pongs to local x 452 straight away, while the two bars wait
                    // for the delayed call below.
                    LeanTween.moveLocalX(State4M3, 452f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();

                    // After one second, State4M1 loops between 0.75 and 1 and State4M2 between 0
                    // and 1, each leg lasting one second.
                    LeanTween.delayedCall(1f, () =>
                    {
                        LeanTween.value(gameObject, (alpha) =>
                        {
                            State4M1.value = alpha;
                        },
                        0.75f, 1f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();
                        LeanTween.value(gameObject, (alpha) =>
                        {
                            State4M2.value = alpha;
                        },
                        0f, 1f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();
                    });
                }
                break;
            case TutorialState.State5:
                if (CanAct)
                {
                    CanAct = false;
                    this.State5.gameObject.SetActive(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State5.alpha = alpha;
                    },
                    State5.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);
                    // The marker ping-pongs to local y -139; one second later the bar drains from
                    // full to empty while the counter runs down in step with it.
                    LeanTween.moveLocalY(State5M2, -139f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();

                    LeanTween.delayedCall(1f, () =>
                    {
                        LeanTween.value(gameObject, (alpha) =>
                        {
                            State5M1.value = alpha;
                        },
                        1f, 0f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();
                        LeanTween.value(gameObject, (alpha) =>
                        {
                            // The cast truncates, so a tween value of 499.7 shows 499, and the
                            // label runs 999 down to 0 and back.
                            State5M3.text = "" + (int)alpha;
                        },
                        999f, 0f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();
                    });
                }
                break;
            case TutorialState.State6:
                if (CanAct)
                {
                    CanAct = false;
                    this.State6.gameObject.SetActive(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State6.alpha = alpha;
                    },
                    State6.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);
                    // With no delay, the bar and the counter share 1.5 s legs: the bar goes from
                    // full to empty while the label goes from 999 to 0, so both reach zero
                    // together.
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State6M1.value = alpha;
                    },
                    1f, 0f, 1.5f).setEase(LeanTweenType.linear).setLoopPingPong();
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State6M2.text = "" + (int)alpha;
                    },
                    999f, 0f, 1.5f).setEase(LeanTweenType.linear).setLoopPingPong();

                }
                break;
            case TutorialState.State6_1:
                if (CanAct)
                {
                    CanAct = false;
                    this.State6_1.gameObject.SetActive(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State6_1.alpha = alpha;
                    },
                    State6_1.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);
                    // The marker ping-pongs to local x 450, and the bar and label tweens start one
                    // second later.
                    LeanTween.moveLocalX(State6_1M1, 450f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();

                    LeanTween.delayedCall(1f, () =>
                    {
                        LeanTween.value(gameObject, (alpha) =>
                        {
                            State6_1M2.value = alpha;
                        },
                        0f, 1f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();
                    });

                    // Both delayed calls fire after the same one-second delay, so all three tweens
                    // they start run in phase, filling 0 to 1 while counting 0 to 999.
                    LeanTween.delayedCall(1f, () =>
                    {
                        LeanTween.value(gameObject, (alpha) =>
                        {
                            State6_1M3.value = alpha;
                        },
                        0f, 1f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();
                        // Both labels receive the same truncated value, so they always show the
                        // same number.
                        LeanTween.value(gameObject, (alpha) =>
                        {
                            State6_1M4.text = "" + (int)alpha;
                            State6_1M5.text = "" + (int)alpha;
                        },
                        0f, 999f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();
                    });
                }
                break;
            case TutorialState.State7:
                if (CanAct)
                {
                    CanAct = false;
                    this.State7.gameObject.SetActive(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State7.alpha = alpha;
                    },
                    State7.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State7M1.value = alpha;
                    },
                    0f, 1f, 1.5f).setEase(LeanTweenType.linear).setLoopPingPong();
                    // The value is not zero-padded: 7.4 shows 00:7 and 42.9 shows 00:42, with the
                    // bar filling over the same 1.5 s legs.
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State7M2.text = "00:" + (int)alpha;
                    },
                    0f, 99f, 1.5f).setEase(LeanTweenType.linear).setLoopPingPong();

                }
                break;
            case TutorialState.State8:
                if (CanAct)
                {
                    CanAct = false;
                    this.State8.gameObject.SetActive(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State8.alpha = alpha;
                    },
                    State8.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);
                    // The two markers turn about Z to +180 and -180 degrees over 3 s and back,
                    // spinning in opposite directions.
                    LeanTween.rotateZ(State8M1, 180f, 3).setEase(LeanTweenType.linear).setLoopPingPong();
                    LeanTween.rotateZ(State8M2, -180f, 3).setEase(LeanTweenType.linear).setLoopPingPong();
                    
                }
                break;
            case TutorialState.State9:
                if (CanAct)
                {
                    CanAct = false;
                    this.State9.gameObject.SetActive(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State9.alpha = alpha;
                    },
                    State9.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);
                }
                break;
            case TutorialState.State10:
                if (CanAct)
                {
                    CanAct = false;
                    this.State10.gameObject.SetActive(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State10.alpha = alpha;
                    },
                    State10.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);
                }
                break;
            case TutorialState.State11:
                if (CanAct)
                {
                    CanAct = false;
                    this.State11.gameObject.SetActive(true);
                    LeanTween.value(gameObject, (alpha) =>
                    {
                        State11.alpha = alpha;
                    },
                    State11.alpha, 1f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                    {
                        this.TutorialState = TutorialState.Idle;
                    }).setUseEstimatedTime(true);

                    // The weapon step pairs its fade-in with a marker ping-ponging to local x 452,
                    // one second per leg.
                    LeanTween.moveLocalX(State11M1, 452f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();
                }
                break;
            case TutorialState.Idle:
                break;

        }
    }

    public void StartTutorial()
    {
        // Starts the TutorialBG sound following this transform; DisableTutorial later fades that
        // group out over 0.5 s.
        MasterAudio.PlaySound3DFollowTransformAndForget("TutorialBG", transform);
        this.TutorialRoot.SetActive(true);
        // The root panel's alpha is reset to 1 because DisableTutorial leaves it at 0; raising
        // CanAct lets the next Update run State1's setup.
        this.TutorialRoot.GetComponent<UIPanel>().alpha = 1f;
        this.CanAct = true;
        this.TutorialState = TutorialState.State1;
    }

    /// <summary>
    /// Opens the overlay the same way as StartTutorial but begins at State11, the step closed by
    /// DisableTutorial's second branch.
    /// </summary>
    public void StartWeaponTutorial()
    {
        MasterAudio.PlaySound3DFollowTransformAndForget("TutorialBG", transform);
        this.TutorialRoot.SetActive(true);
        this.TutorialRoot.GetComponent<UIPanel>().alpha = 1f;
        this.CanAct = true;
        this.TutorialState = TutorialState.State11;
    }

    public void DisableTutorial()
    {
        MasterAudio.FadeOutSoundGroupOfTransform(transform, "TutorialBG", 0.5f);
        // Runs on every call, before and regardless of the branch below.
        Singleton<GoogleGame>.Instance.UnlockRank1();
        // The active widget decides the outcome: State10 finishes the main tutorial, State11
        // finishes the weapon intro, and with neither active only the sound fade and the unlock
        // above happen.
        if (this.State10.gameObject.activeSelf)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State10.alpha = alpha;
            },
            State10.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                // The root fade starts only after the step widget is hidden, so the flag is saved
                // after two TransitionTime fades, 2 s with the default.
                this.State10.gameObject.SetActive(false);

                LeanTween.value(gameObject, (alpha) =>
                {
                    TutorialRoot.GetComponent<UIPanel>().alpha = alpha;
                },
                TutorialRoot.GetComponent<UIPanel>().alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                {
                    // The flag is saved before the root is hidden and the mission objectives are
                    // shown.
                    Singleton<GlobalController>.Instance.Player.IsTutorialCompleted = true;
                    Singleton<GlobalController>.Instance.SaveState();
                    this.TutorialRoot.SetActive(false);
                    Singleton<HUDController>.Instance.ShowMissionObjectives();
                }).setUseEstimatedTime(true);

            }).setUseEstimatedTime(true);
        } else if (this.State11.gameObject.activeSelf)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State11.alpha = alpha;
            },
            State11.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State11.gameObject.SetActive(false);

                LeanTween.value(gameObject, (alpha) =>
                {
                    TutorialRoot.GetComponent<UIPanel>().alpha = alpha;
                },
                TutorialRoot.GetComponent<UIPanel>().alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
                {
                    // This branch records IsWeaponIntroCompleted instead of IsTutorialCompleted;
                    // the remaining steps match the State10 branch.
                    Singleton<GlobalController>.Instance.Player.IsWeaponIntroCompleted = true;
                    Singleton<GlobalController>.Instance.SaveState();
                    this.TutorialRoot.SetActive(false);
                    Singleton<HUDController>.Instance.ShowMissionObjectives();
                }).setUseEstimatedTime(true);

            }).setUseEstimatedTime(true);

        }
    }

    public void HideAll()
    {
        this.CanAct = false;
        // Cancels the tweens keyed to this object: any running fade-in, so its switch to Idle does
        // not run, and the looping bar and counter tweens. Move and rotate tweens are keyed to the
        // marker objects themselves and are not covered.
        LeanTween.cancel(gameObject);
        // Tests the widget component's enabled flag, not whether its object is active, so a widget
        // that an earlier fade-out deactivated still passes and fades again from its current
        // alpha.
        if (this.State1.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State1.alpha = alpha;
            },
            State1.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State1.gameObject.SetActive(false);
                // Because the next step's setup waits on CanAct, it begins when this fade
                // completes, about TransitionTime after the GoTo call, provided State1's widget is
                // enabled.
                CanAct = true;
            }).setUseEstimatedTime(true);
        }
        // The remaining widgets fade out the same way and are deactivated, but they do not touch
        // CanAct.
        if (this.State2.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State2.alpha = alpha;
            },
            State2.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State2.gameObject.SetActive(false);
            }).setUseEstimatedTime(true);
        }
        if (this.State3.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State3.alpha = alpha;
            },
            State3.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State3.gameObject.SetActive(false);
            }).setUseEstimatedTime(true);
        }
        if (this.State4.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State4.alpha = alpha;
            },
            State4.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State4.gameObject.SetActive(false);
            }).setUseEstimatedTime(true);
        }
        if (this.State5.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State5.alpha = alpha;
            },
            State5.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State5.gameObject.SetActive(false);
            }).setUseEstimatedTime(true);
        }
        if (this.State6.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State6.alpha = alpha;
            },
            State6.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State6.gameObject.SetActive(false);
            }).setUseEstimatedTime(true);
        }
        if (this.State6_1.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State6_1.alpha = alpha;
            },
            State6_1.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State6_1.gameObject.SetActive(false);
            }).setUseEstimatedTime(true);
        }
        if (this.State7.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State7.alpha = alpha;
            },
            State7.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State7.gameObject.SetActive(false);
            }).setUseEstimatedTime(true);
        }
        if (this.State8.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State8.alpha = alpha;
            },
            State8.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State8.gameObject.SetActive(false);
            }).setUseEstimatedTime(true);
        }
        if (this.State9.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State9.alpha = alpha;
            },
            State9.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State9.gameObject.SetActive(false);
            }).setUseEstimatedTime(true);
        }
        if (this.State10.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State10.alpha = alpha;
            },
            State10.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State10.gameObject.SetActive(false);
            }).setUseEstimatedTime(true);
        }
        if (this.State11.enabled)
        {
            LeanTween.value(gameObject, (alpha) =>
            {
                State11.alpha = alpha;
            },
            State11.alpha, 0f, TransitionTime).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                this.State11.gameObject.SetActive(false);
            }).setUseEstimatedTime(true);
        }
    }

    /// <summary>
    /// Each GoTo method clears CanAct, fades everything out and only then names the next step;
    /// setting the step first would not start it sooner, because Update still waits on CanAct.
    /// </summary>
    public void GoToState2()
    {
        this.CanAct = false;
        HideAll();
        this.TutorialState = TutorialState.State2;
    }

    public void GoToState3()
    {
        this.CanAct = false;
        HideAll();
        this.TutorialState = TutorialState.State3;
    }

    public void GoToState4()
    {
        this.CanAct = false;
        HideAll();
        this.TutorialState = TutorialState.State4;
    }

    public void GoToState5()
    {
        this.CanAct = false;
        HideAll();
        this.TutorialState = TutorialState.State5;
    }

    public void GoToState6()
    {
        this.CanAct = false;
        HideAll();
        this.TutorialState = TutorialState.State6;
    }

    public void GoToState6_1()
    {
        this.CanAct = false;
        HideAll();
        this.TutorialState = TutorialState.State6_1;
    }

    public void GoToState7()
    {
        this.CanAct = false;
        HideAll();
        this.TutorialState = TutorialState.State7;
    }

    public void GoToState8()
    {
        this.CanAct = false;
        HideAll();
        this.TutorialState = TutorialState.State8;
    }

    public void GoToState9()
    {
        this.CanAct = false;
        HideAll();
        this.TutorialState = TutorialState.State9;
    }
    /// <summary>
    /// Leads to the step that DisableTutorial's first branch closes as the end of the main
    /// tutorial.
    /// </summary>
    public void GoToState10()
    {
        this.CanAct = false;
        HideAll();
        this.TutorialState = TutorialState.State10;
    }
}
