/*
 * Shows an achievement popup when MainAchivController raises a completion event. It fills an
 * image, a title and a reward line, then fires the animator's show trigger, and a coroutine fires
 * hide seven seconds later. One overload takes a ready sprite and only displays a fixed reward of
 * 100. The other downloads the image from a URL first, then displays and credits the gold amount
 * read from BalanceJsonParser.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AchivReward : MonoBehaviour
{

    public Image AchivSprite;
    public Text AchivTitle;
    public Text RewardText;

    [SerializeField]
    private Animator Anim;

    void Awake()
    {
        MainAchivController.AchieveComplete_Sprite += ShowAchivReward;
        // Both events bind the same method name; the compiler picks the sprite or the URL overload
        // from each event's delegate signature.
        MainAchivController.AchieveComplete_Url += ShowAchivReward;
    }
    private void OnDestroy()
    {
        MainAchivController.AchieveComplete_Sprite -= ShowAchivReward;
        MainAchivController.AchieveComplete_Url -= ShowAchivReward;
    }

    void ShowAchivReward(string title, Sprite mainImage)
    {
		if (DeviceInfo.Amazon)
            return;

        this.AchivSprite.sprite = mainImage;
        this.AchivTitle.text = title;
        this.RewardText.text = Localizator.GetString("reward") + ": " + 100;
        // While the window is already in ShowWindow, no second trigger or hide timer starts, so a
        // new achievement only swaps the content.
        if (!this.Anim.GetCurrentAnimatorStateInfo(0).IsName("ShowWindow"))
        {
            this.Anim.SetTrigger("show");
            StartCoroutine(DelayHide());
        }
    }

    IEnumerator DelayHide()
    {
        yield return new WaitForSeconds(7f);
        this.Anim.SetTrigger("hide");
    }

    void ShowAchivReward(string title, string imageUrl)
    {
        StartCoroutine(LoadSprite(delegate (Sprite obj)
        {
            this.AchivSprite.sprite = obj;
            this.AchivTitle.text = title;
            int goldReward = BalanceJsonParser.AchivReward.GoldReward;
            this.RewardText.text = Localizator.GetString("reward") + ": " + goldReward;
            GlobalStats.Instance.GetGold(goldReward);
            if (!this.Anim.GetCurrentAnimatorStateInfo(0).IsName("ShowWindow"))
            {
                this.Anim.SetTrigger("show");
                StartCoroutine(DelayHide());
            }
        }, imageUrl));
    }

    IEnumerator LoadSprite(System.Action<Sprite> wwwSprite, string urlImage)
    {
        using (WWW www = new WWW(urlImage))
        {
            yield return www;
            wwwSprite(Sprite.Create(www.texture, new Rect(0f, 0f, (float)www.texture.width, (float)www.texture.height), Vector2.zero));
        }
    }

}
