/*
 * Opens and closes the game's menu, shop, alchemy, crafting, fast-travel and storage panels in
 * response to events. Opening freezes time after saving the previous scale, turns on the UI sound
 * state and selection mark, sets StateStatus[4] and disables both live models; closing reverses
 * each step and restores the saved scale. Shop-type panels also clear Dialoguer global boolean 5
 * while open. The alchemy, crafting and fast-travel panels can delay opening: one coroutine waits
 * on _IsHaltedOpenUI while another shows notification pop-ups one at a time and then clears that
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Analytics;
using Calberix.core;

public class UIController : MonoBehaviour {
    [SerializeField]private GameObject MenuUI;
    [SerializeField]private GameObject PauseUI;
    [SerializeField]private GameObject ShopUI;
    [SerializeField]private GameObject AlchemistUI;
    [SerializeField]private GameObject CraftingUI;
    [SerializeField]private GameObject FastTravelUI;
    [SerializeField]private GameObject StorageUI;
    
    /// <summary>
    /// Single saved slot: a second OpenUI before CloseUI overwrites it with 0, the already frozen
    /// scale.
    /// </summary>
    private float _PreviousTimeScale;
    public LAppModelProxy LeftLiveTwoD;
    public LAppModelProxy RightLiveTwoD;
    
    // Analytic Event Dictionary
    private Dictionary<string, object> a_Dictionary = new Dictionary<string, object>();

    private void Awake() {
        EventManager.Instance.AddListener<MenuInGameEvent>(MenuInGameEvent);
        EventManager.Instance.AddListener<PauseEvent>(PauseEvent);
        EventManager.Instance.AddListener<UnPauseEvent>(UnPauseEvent);
        EventManager.Instance.AddListener<MonsterEncounterEvent>(MonsterEncounterEvent);
        EventManager.Instance.AddListener<ShopEvent>(ShopUIEvent);
        EventManager.Instance.AddListener<AlchemistShopEvent>(AlchemistUIEvent);
        EventManager.Instance.AddListener<CraftingShopEvent>(CraftingUIEvent);
        EventManager.Instance.AddListener<FastTravelUIEvent>(FastTravelEvent);
        EventManager.Instance.AddListener<StorageUIEvent>(StorageEvent);
        // Subscriptions are made in Awake and removed in OnDestroy, so events arrive even while
        // this object is disabled.
        StartCoroutine(RenderAllAtFirstTime());
    }
    
    private void OnDestroy() {
        if (EventManager.Instance != null) {
            EventManager.Instance.RemoveListener<MenuInGameEvent>(MenuInGameEvent);
            EventManager.Instance.RemoveListener<PauseEvent>(PauseEvent);
            EventManager.Instance.RemoveListener<UnPauseEvent>(UnPauseEvent);
            EventManager.Instance.RemoveListener<MonsterEncounterEvent>(MonsterEncounterEvent);
            EventManager.Instance.RemoveListener<ShopEvent>(ShopUIEvent);
            EventManager.Instance.RemoveListener<AlchemistShopEvent>(AlchemistUIEvent);
            EventManager.Instance.RemoveListener<CraftingShopEvent>(CraftingUIEvent);
            EventManager.Instance.RemoveListener<FastTravelUIEvent>(FastTravelEvent);
            EventManager.Instance.RemoveListener<StorageUIEvent>(StorageEvent);
        }
        // Puts time back to 1 so a panel left open through OpenUI does not leave the game frozen
        // after this object is gone.
        Time.timeScale = 1;
    }

    // Use this for initialization
    void Start () {
        // The coroutine from Awake has already run up to its yield, so these panels are active
        // here and get hidden now; the rest are hidden when it resumes.
        if (MenuUI && MenuUI.activeInHierarchy) MenuUI.SetActive(false);
        if (PauseUI && PauseUI.activeInHierarchy) PauseUI.SetActive(false);
        if (ShopUI && ShopUI.activeInHierarchy) ShopUI.SetActive(false);

        EventManager.Instance.TriggerEvent(new SoundUIEvent(false));
        SelectedGameObjectModule.current.HideMarkObject();
    }

    void LateUpdate() {
        // When the selected object has been deactivated, for example by closing a panel, selection
        // moves to this object so navigation never targets a hidden element.
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject && !EventSystem.current.currentSelectedGameObject.activeInHierarchy)
            EventSystem.current.SetSelectedGameObject(this.gameObject);
    }
    
    /// <summary>
    /// Activates every assigned panel for one frame and then hides it, so Awake and OnEnable on
    /// those panels run at scene start rather than at first open.
    /// </summary>
    IEnumerator RenderAllAtFirstTime() {
        if (MenuUI) MenuUI.SetActive(true);
        if (PauseUI) PauseUI.SetActive(true);
        if (ShopUI) ShopUI.SetActive(true);
        if (AlchemistUI) AlchemistUI.SetActive(true);
        if (CraftingUI) CraftingUI.SetActive(true);
        if (FastTravelUI) FastTravelUI.SetActive(true);
        if (StorageUI) StorageUI.SetActive(true);
        
        yield return null;
        
        if (MenuUI) MenuUI.SetActive(false);
        if (PauseUI) PauseUI.SetActive(false);
        if (ShopUI) ShopUI.SetActive(false);
        if (AlchemistUI) AlchemistUI.SetActive(false);
        if (CraftingUI) CraftingUI.SetActive(false);
        if (FastTravelUI) FastTravelUI.SetActive(false);
        if (StorageUI) StorageUI.SetActive(false);
    }
    
    private void SetTimeScale() {
        _PreviousTimeScale = Time.timeScale;
        Time.timeScale = 0f;
    }
    
    private void RestoreTimeScale() {
        Time.timeScale = _PreviousTimeScale;
    }
    
    private void OpenUI(GameObject obj) {
        SetTimeScale();
        EventManager.Instance.TriggerEvent(new SoundUIEvent(true));
        SelectedGameObjectModule.current.ShowMarkObject();
        // Set while a panel is open and cleared again by CloseUI.
        GlobalGameStatus.Instance.StateStatus[4] = true;
        
        LeftLiveTwoD.enabled = false;
        RightLiveTwoD.enabled = false;
        
        if (obj) obj.SetActive(true);
    }
    
    private void CloseUI(GameObject obj) {
        EventManager.Instance.TriggerEvent(new SoundUIEvent(false));
        SelectedGameObjectModule.current.HideMarkObject();
        // Selection is moved off the panel before the panel is hidden; the time scale is restored
        // last.
        if (EventSystem.current) EventSystem.current.SetSelectedGameObject(this.gameObject);
        
        GlobalGameStatus.Instance.StateStatus[4] = false;
        LeftLiveTwoD.enabled = true;
        RightLiveTwoD.enabled = true;
        // The models are re-enabled but left invisible.
        LeftLiveTwoD.SetVisible(false);
        RightLiveTwoD.SetVisible(false);
        
        if (obj) obj.SetActive(false);
        RestoreTimeScale();
    }
    
    public void PauseEvent(PauseEvent p) {
        EventManager.Instance.TriggerEvent(new SoundUIEvent(true));
        SelectedGameObjectModule.current.ShowMarkObject();
    }
    
    public void UnPauseEvent(UnPauseEvent p) {
        EventManager.Instance.TriggerEvent(new SoundUIEvent(false));
        SelectedGameObjectModule.current.HideMarkObject();
    }
    
    /// <summary>
    /// Hides the menu directly, bypassing CloseUI, so the time scale, StateStatus[4] and the models
    /// stay as they were.
    /// </summary>
    public void MonsterEncounterEvent(MonsterEncounterEvent p) {
        MenuUI.SetActive(false);
    }
    
    public void MenuInGameEvent(MenuInGameEvent p) {
        if (p.isOpen)
            OpenUI(MenuUI);
        else
            CloseUI(MenuUI);
    }

    public void ShopUIEvent(ShopEvent p) {
        if (p.isOpen) {
            a_Dictionary["merchantid"] = p.ShopModelId;
            Analytics.CustomEvent("Open.Item.Shop", a_Dictionary);
            a_Dictionary.Clear();

            Dialoguer.SetGlobalBoolean(5, false);

            // The controller is looked up including inactive children, so the shop id is set
            // before OpenUI activates the panel.
            ShopUI.GetComponentsInChildren<ShopController>(true)[0].selectedShopModelId = p.ShopModelId;

            OpenUI(ShopUI);
        }
        else { 
            CloseUI(ShopUI);
            Dialoguer.SetGlobalBoolean(5, true); 
        }
    }

    public void AlchemistUIEvent(AlchemistShopEvent p) {
        if (p.isOpen) {
            a_Dictionary["merchantid"] = p.Merchant.ID;
            Analytics.CustomEvent("Open.Alchemy.Shop", a_Dictionary);
            a_Dictionary.Clear();

            Dialoguer.SetGlobalBoolean(5, false);
            AlchemistUI.GetComponent<AlchemistShopController>().Merchant = p.Merchant;

            // With basic recipes present, opening is held back until every newly learned recipe
            // has been announced; without them, the panel opens at once.
            if (p.Merchant != null && p.Merchant.BasicRecipes.Count > 0) {
                PopUpUI.CloseAllPopUp(true);

                // WaitToOpenUI must start first. It sets _IsHaltedOpenUI and yields, and
                // ShowBPLearned runs synchronously until its own first yield. If every recipe is
                // already known, ShowBPLearned never yields and clears the flag during this call;
                // with the order reversed, the flag would be set after that clear and the panel
                // would never open.
                StartCoroutine(WaitToOpenUI(AlchemistUI));
                StartCoroutine(ShowBPLearned(p.Merchant));
            }

            else
                OpenUI(AlchemistUI);
        }
        else { 
            CloseUI(AlchemistUI);
            Dialoguer.SetGlobalBoolean(5, true); 
        }
    }

    public void CraftingUIEvent(CraftingShopEvent p) {
        if (p.isOpen) {
            a_Dictionary["merchantid"] = p.Merchant.ID;
            Analytics.CustomEvent("Open.Crafting.Shop", a_Dictionary);
            a_Dictionary.Clear();

            Dialoguer.SetGlobalBoolean(5, false);
            CraftingUI.GetComponent<CraftingShopController>().Merchant = p.Merchant;

            if (p.Merchant != null && p.Merchant.BasicRecipes.Count > 0) {
                PopUpUI.CloseAllPopUp(true);

                StartCoroutine(WaitToOpenUI(CraftingUI));
                StartCoroutine(ShowBPLearned(p.Merchant));
            }

            else
                OpenUI(CraftingUI);
        }
        else { 
            CloseUI(CraftingUI);
            Dialoguer.SetGlobalBoolean(5, true); 
        }
    }

    IEnumerator WaitToOpenUI(GameObject obj) {
        _IsHaltedOpenUI = true;
        while (_IsHaltedOpenUI) {
            yield return null;
        }

        OpenUI(obj);
    }

    IEnumerator ShowBPLearned(MerchantLevel merchant) {
        for (int i=0; i<merchant.BasicRecipes.Count; i++) {
            // Each recipe not yet unlocked is unlocked and announced, and the loop waits for that
            // pop-up's close callback before moving on. For example, with recipes [A, B] where
            // only A is known, A passes immediately, B's pop-up is shown and awaited, and then the
            // panel opens.
            if (PartyManager.Instance.UnlockedBlueprints.Find(x => x.ID.Equals(merchant.BasicRecipes[i])) == null) {
                PopUpOpenState();

                BluePrint bp = CalberixBackend.Instance.GetBlueprint(merchant.BasicRecipes[i]);
                PartyManager.Instance.UnlockBlueprint(bp);

                WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Receive_Item);

                // An alchemy recipe names its result item, a crafting recipe its equipment.
                if (bp.BluePrintType == BluePrint.Type.Alchemy) {
                    string parsedNotif = CalberixBackend.Instance.GetLanguageData("L_LearnRecipe").Replace("</itemname>", CalberixBackend.Instance.ItemData[bp.ResultItemID].GetName());
                    PopUpUI.CallNotifPopUp(parsedNotif, PopUpClosedState);
                }

                else if (bp.BluePrintType == BluePrint.Type.Crafting) {
                    string parsedNotif = CalberixBackend.Instance.GetLanguageData("L_LearnRecipe").Replace("</itemname>", CalberixBackend.Instance.GetEquipment(bp.ResultItemID).GetName());
                    PopUpUI.CallNotifPopUp(parsedNotif, PopUpClosedState);
                }
            }

            else 
                _PopUpClosed = true;

            while (!_PopUpClosed) {
                yield return null;
            }
        }

        _IsHaltedOpenUI = false;
    }

    void PopUpClosedState() {
        _PopUpClosed = true;
    }

    void PopUpOpenState() {
        _PopUpClosed = false;
    }

    public void FastTravelEvent(FastTravelUIEvent p) {
        if (p.isOpen) {
            Dialoguer.SetGlobalBoolean(5, false);

            // Uses the same pair of coroutines as the shops whenever UnlockCurrentAreaFastTravel
            // returns true, announcing the access before the panel opens.
            if (AreaController.Instance != null && AreaController.Instance.UnlockCurrentAreaFastTravel()) {
                PopUpUI.CloseAllPopUp(true);

                StartCoroutine(WaitToOpenUI(FastTravelUI));
                StartCoroutine(ShowNewFTAccess());
            }

            else
                OpenUI(FastTravelUI);
        }
        else { 
            CloseUI(FastTravelUI);
            Dialoguer.SetGlobalBoolean(5, true); 
        }
    }

    IEnumerator ShowNewFTAccess() {
        PopUpOpenState();

        // A single pop-up, with the current area name placed into the "</areaname>" placeholder.
        string parsedNotif = CalberixBackend.Instance.GetLanguageData("L_FastTravelGranted").Replace("</areaname>", AreaController.Instance.CurrAreaData.areaName);
        PopUpUI.CallNotifPopUp(parsedNotif, PopUpClosedState);

        while (!_PopUpClosed) {
            yield return null;
        }

        _IsHaltedOpenUI = false;
    }

    public void StorageEvent(StorageUIEvent p) {
        if (p.isOpen) {
            Dialoguer.SetGlobalBoolean(5, false);
            OpenUI(StorageUI);
        }
        else { 
            CloseUI(StorageUI);
            Dialoguer.SetGlobalBoolean(5, true); 
        }
    }

    /// <summary>
    /// Shared between the coroutines: _IsHaltedOpenUI holds a delayed open, and _PopUpClosed is set
    /// by the pop-up close callback.
    /// </summary>
    private bool _IsHaltedOpenUI = false;
    private bool _PopUpClosed = false;

}
