/*
 * Runs the ordered tutorial steps and persists each step's completion in player prefs by StepId.
 * The current step is the first listed step not yet completed. A trigger completes it only if it
 * matches the step's configured trigger, and completion cleans the step up and prepares the next
 * one. Steps that share a StepId share one completion flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class FTUManager : Singleton<FTUManager>
{
    [SerializeField]
    private List<FTUStep> ftuSteps;
    private FTUStep currentStep;
    private ObservablePrefDictionary<ObservablePrefBool, bool> completedSteps = new ObservablePrefDictionary<ObservablePrefBool, bool>("FTU_CompletedStep_");
    private bool firstStepAfterLaunch = true;

    private void Start()
    {
        BeginNextStep();
    }

    private void BeginNextStep()
    {
        currentStep = GetCurrentStep();
        if (currentStep != null)
        {
            if (firstStepAfterLaunch)
            {
                firstStepAfterLaunch = false;
                // Only the first step prepared after launch may skip the main menu; later steps
                // never do.
                if (currentStep.SkipMenuOnLaunch)
                {
                    SkipMenuAndStart();
                }
            }

            Debug.Log("FTU Prepare Step: " + currentStep.StepId);
            currentStep.PrepareStep();
        }
    }

    private void SkipMenuAndStart()
    {
        Game.Instance.StartGame();

        var mainMenu = PanelManager.Instance.GetPanel<MainMenuPanel>();
        mainMenu.Hide(true);

        var hud = PanelManager.Instance.GetPanel<InGameHUDPanel>();
        hud.ConfigureForFTU();
        hud.Show();
    }

    private FTUStep GetCurrentStep()
    {
        foreach (var step in ftuSteps)
        {
            if (!completedSteps[step.StepId])
            {
                return step;
            }
        }

        return null;
    }

    public void FTUTriggerOccured(FTUTriggers trigger)
    {
        if (currentStep != null && currentStep.CanReceiveTrigger(trigger))
        {
            CompleteStep(currentStep);
        }
    }

    public void CompleteStep(FTUStep step)
    {
        // Marked first so that BeginNextStep below moves past this step instead of preparing it
        // again.
        completedSteps[step.StepId].Value = true;

        // This is a 1-based position. A step that is not in the list gives 0, so neither the start
        // nor the completion event is sent.
        var index = ftuSteps.FindIndex(ftuStep => ftuStep.Equals(step)) + 1;
        if (index == 1)
        {
            TorvaRa.MKAnalytics.TutorialStart("FTU");
        }

        CutieCarsAnalytics.TutorialStep("FTU", step.StepId, index);
        if (index == ftuSteps.Count)
        {
            TorvaRa.MKAnalytics.TutorialComplete("FTU");
        }

        step.CompleteStep();
        BeginNextStep();
    }

    public enum FTUTriggers
    {
        GameComplete,
        ClaimGift,
        BuyGacha,
        SwipeUpFirstTime,
        GarageButtonPressed,
        GachaPieceButtonPressed,
        NONE = 1000
    }
}
