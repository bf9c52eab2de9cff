/*
 * Handles leaving the character screen and the Menu-button focus toggle for the grimoire preview.
 * GoToMain stops the toggle and waits for the attribute simulation to report completion before
 * switching to the main menu. Update moves focus between the preview and the character shifter.
 */
using UnityEngine;
using System.Collections;
using Calberix.GameSettings;

public class PanelCharacterController : MonoBehaviour {

    public ShiftCharacterSelect CharacterShifter;
    public SimulateAttribUpController SimulatedController;
    public ShowNextGrimoire NextGrimoireGenerator;

    public void GoToStatusCharacter()
    {
        PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.Status);
    }

    public void GoToMain()
    {
        // Blocks Update's grimoire handling while waiting; OnEnable sets it back to true.
        _CanCheckGrimoire = false;
        StartCoroutine(WaitSimulationCompleted());
    }

    bool _CanCheckGrimoire;

    void OnEnable()
    {
        _CanCheckGrimoire = true;
    }

    IEnumerator WaitSimulationCompleted()
    {
        // Polls once per frame with no timeout, so the state change happens only once the
        // simulation reports completion.
        while(!SimulatedController.ConfirmedSimulationCompleted)
        {
            yield return null;
        }
        PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MainMenu);
    }

    void Update()
    {
        if(NextGrimoireGenerator)
        {
            if (_CanCheckGrimoire)
            {
                // Runs only while the Grimoire entry of the global state table is false.
                if (!GlobalGameStatus.Instance.StateStatus[(int)GameStateStatus.Grimoire])
                {
                    if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Menu"))
                    {
                        if (NextGrimoireGenerator.PreviewHolder.activeInHierarchy)
                        {
                            // Focus inside the preview: cancel it and hand control back to the
                            // shifter. Otherwise move focus into the preview, and lock the shifter
                            // only if a first button actually took focus.
                            if (NextGrimoireGenerator.IsFocusOnChild)
                            {
                                NextGrimoireGenerator.OnCancel();
                                if (CharacterShifter)
                                {
                                    CharacterShifter.SetInteractable(true);
                                }
                            }
                            else
                            {
                                if (NextGrimoireGenerator.FocusToFirstButton())
                                {
                                    if (CharacterShifter)
                                    {
                                        CharacterShifter.SetInteractable(false);
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

    }
}
