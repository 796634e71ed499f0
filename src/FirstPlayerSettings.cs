/*
 * Drives the first-run player setup panel, which has a name step, an avatar menu step and a full
 * avatar grid; MenuType selects the step and SwapMenu shows its windows. Start picks the first
 * step from what GlobalStats already holds: no name, then no image. When both are set, Start hands
 * straight over to the normal menu through MenuController. NextButton and OnBackButtonClick move
 * between steps, and NextButton saves the name via GlobalStats before the avatar steps.
 * OnNewIconClick saves the avatar choice, while ShowAvatarPanel and HideAvatarPanel reopen and
 * close the panel later, swapping it with the normal and top panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstPlayerSettings : MonoBehaviour{

    /// <summary>
    /// Set in Awake, so other scripts can read it only after this object has woken.
    /// </summary>
    public static FirstPlayerSettings Instance;

    /// <summary>The avatar the player chose, kept where GlobalStats.SetAvatar saves it.</summary>
    public static int SelectedAvatar
    {
        get { return PlayerPrefs.GetInt("PlayerAvatar", 0); }
    }

    public PlayerAvatars AvatarsData;

    public enum enMenuType
    {
        selectName,
        selectImageMenu,
        selectImages
    }


    public enMenuType MenuType;
    public GameObject EnterNameWindow;
    public GameObject PlayerImageWindow;
    public GameObject FirstChooseWindow;
    public GameObject SecondChooseWindow;
    public GameObject NormalPanel;
    public GameObject TopPanel;
    public GameObject BackButton;
    /// <summary>
    /// Only ChangeValuesOnNameField copies the field text here, and NextButton checks this copy, so
    /// the name step stays blocked until that method has run after an edit.
    /// </summary>
    string EnteredName;

    public InputField NameField;

    public Sprite NextReady;
    public Sprite NextGray;
    public Image NameNextButton;

    public Image ImageSelectMenu;
    public Image AllImagesMenu;

    public Sprite SelectedAvatarSprite;
    public Sprite EmptyAvatarSprite;

    public Image PlayerCurrentAvatar;
    public Image[] AllAvatars;

    public string[] RandomNicks;

    void Awake(){
        Instance = this;
    }

    void Start(){
        // Registers this screen with MenuController before choosing a step, so the steps below can
        // switch it back to normal.
        MenuController.Instance.MenuType = MenuController.enMenuType.firstPlayerSettings;
        MenuController.Instance.ChangeMenuType();
        if(string.IsNullOrEmpty(GlobalStats.Instance.PlayerName)){
            MenuType = enMenuType.selectName;
            ChangeValuesOnNameField();
        }else if(GlobalStats.Instance.PlayerImage == null){
            MenuType = enMenuType.selectImageMenu;
        }else{
            SwapMenuToNormal();
        }

        // Runs after every branch above, so the visible windows match MenuType once Start ends.
        SwapMenu();
    }

    public void ChangeValuesOnNameField(){
        EnteredName = NameField.text;

        if(string.IsNullOrEmpty(EnteredName)){
            NameNextButton.sprite = NextGray;
        }else{
            NameNextButton.sprite = NextReady;
        }
    }

    public void RandomNick()
    {
        // The int overload of Random.Range excludes its upper bound, so any index from 0 to
        // Length-1 can be picked; the call after it refreshes EnteredName and the Next sprite.
        NameField.text = RandomNicks[Random.Range(0, RandomNicks.Length)];
        ChangeValuesOnNameField();
    }

    public void NextButton(){
        if(MenuType == enMenuType.selectName){
            // An empty name leaves MenuType unchanged, so the SwapMenu below just redraws the name
            // window.
            if(!string.IsNullOrEmpty(EnteredName)){

                GlobalStats.Instance.SetPlayerName(EnteredName);

                MenuType = enMenuType.selectImageMenu;
            }
        }else if(MenuType == enMenuType.selectImageMenu){
            SwapMenuToNormal();
        }else{
            SwapMenuToNormal();
        }

        SwapMenu();
    }

    public void OnChooseImagesButtonClick(){

        MenuType = enMenuType.selectImages;
        SwapMenu();
    }

    public void OnBackButtonClick(){
        // Only the avatar menu step goes back to the name step; from either other step, Back lands
        // on the avatar menu.
        if(MenuType == enMenuType.selectImageMenu){

            MenuType = enMenuType.selectName;
            SwapMenu();
        }else{
            MenuType = enMenuType.selectImageMenu;
            SwapMenu();
        }
    }

    public void ShowAvatarPanel()
    {
        MenuType = enMenuType.selectName;
        gameObject.SetActive(true);
        NormalPanel.SetActive(false);
        TopPanel.SetActive(false);
        BackButton.SetActive(true);
        NameField.text = GlobalStats.Instance.PlayerName;
        // Reads the same PlayerPrefs key as SelectedAvatar to show the saved avatar.
        PlayerCurrentAvatar.sprite = GlobalStats.Instance.AllAvatars[PlayerPrefs.GetInt("PlayerAvatar", 0)];
        SwapMenu();
    }

    public void HideAvatarPanel()
    {
        gameObject.SetActive(false);
        EnterNameWindow.SetActive(false);
        PlayerImageWindow.SetActive(false);
        FirstChooseWindow.SetActive(false);
        NormalPanel.SetActive(true);
        TopPanel.SetActive(true);
    }

    void SwapMenu(){
        // The else branch covers selectImages, showing the full grid in SecondChooseWindow.
        if(MenuType == enMenuType.selectName){
            EnterNameWindow.SetActive(true);
            PlayerImageWindow.SetActive(false);
            FirstChooseWindow.SetActive(false);
            SecondChooseWindow.SetActive(false);
        }else if(MenuType == enMenuType.selectImageMenu){
            EnterNameWindow.SetActive(false);
            PlayerImageWindow.SetActive(true);
            FirstChooseWindow.SetActive(true);
            SecondChooseWindow.SetActive(false);
        }else{
            EnterNameWindow.SetActive(false);
            PlayerImageWindow.SetActive(true);
            FirstChooseWindow.SetActive(false);
            SecondChooseWindow.SetActive(true);
        }
    }

    void SwapMenuToNormal(){
        MenuController.Instance.MenuType = MenuController.enMenuType.normal;
        // Player info is refreshed before the menu switch so the normal menu shows the name and
        // avatar just chosen.
        PlayerStats.Instance.RefreshInfo();
        MenuController.Instance.ChangeMenuType();
    }

    public void OnNewIconClick(int selectedIcon){
        // Marks only the clicked slot with SelectedAvatarSprite; with four slots and selectedIcon
        // 2 the slots become empty, empty, selected, empty.
        for(int i = 0; i < AllAvatars.Length; i++)
        {
            if (i != selectedIcon)
            {
                AllAvatars[i].sprite = EmptyAvatarSprite;
            }
            else
            {
                AllAvatars[i].sprite = SelectedAvatarSprite;
            }
        }
        GlobalStats.Instance.SetAvatar(selectedIcon);
        PlayerCurrentAvatar.sprite = GlobalStats.Instance.AllAvatars[selectedIcon];
    }
}
