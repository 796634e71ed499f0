/*
 * Steers an on-screen arrow toward a world target during the tutorial. Tutor events drive it in
 * order: a pedal press shows it on the preset target, the doll smash switches to the box, the box
 * smash to the balloon, the balloon smash back to the first sprite, and the final bot smash hides
 * it. Each frame it projects the target to the screen and places the arrow where the line toward
 * it meets an ellipse with semi-axes screenW and screenH, or on the target itself when that lies
 * inside.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetPointer : MonoSingleton<TargetPointer>
{
    public Transform m_Target;
    [SerializeField] private RectTransform m_Pointer;
    [SerializeField] private Camera m_Camera;
    [SerializeField] private Image m_PointerImage;
    [SerializeField]
    [Space(10)]
    private Sprite[] pointerSprites;
    [SerializeField] private Transform BoxTransform;
    [SerializeField] private Transform BaloonTransform;
    
    private float screenW, screenH;
    private float pointerX, pointerY;

    private float sqrScreenW;
    private float sqrScreenH;

    private float targetScreenX;
    private float targetScreenY;
    private float sqrTargetX;
    private float sqrTargetY;
    
    private float pointerH, pointerW;

    private float absPointerX;
    private float absPointerY;
    private float absTargetX;
    private float absTargetY;

    private Vector2 pointerPos;
    private Vector3 CameraProjection;

    private RectTransform mainCanvas;
    /// <summary>
    /// Subscriptions and the canvas lookup happen only with the tutor on; Disable always runs, so
    /// Unity defers Start until Enable first sets enabled, by which time mainCanvas has been found.
    /// </summary>
    protected override void Awake()
    {
        if (GlobalStats.IsTutorEnabled)
        {
            base.Awake();
            GameGuiEventAggregator.Tutor.PedalPressed += Enable;
            GameGuiEventAggregator.Tutor.PedalPressed += SetTargetBot;
            GameGuiEventAggregator.Tutor.DollSmashed += SetTargetBox;
            GameGuiEventAggregator.Tutor.BoxSmashed += SetTargetBalloon;
            GameGuiEventAggregator.Tutor.BalloonSmashed += SetTargetFonalBot;
            GameGuiEventAggregator.Tutor.FinalBotSmashed += Disable;

            mainCanvas = GameObject.FindWithTag("MainCanvas").GetComponent<RectTransform>();
        }
        Disable();
    }

    protected override void OnDestroy()
    {
        GameGuiEventAggregator.Tutor.PedalPressed -= Enable;
        GameGuiEventAggregator.Tutor.PedalPressed -= SetTargetBot;
        GameGuiEventAggregator.Tutor.DollSmashed -= SetTargetBox;
        GameGuiEventAggregator.Tutor.BoxSmashed -= SetTargetBalloon;
        GameGuiEventAggregator.Tutor.BalloonSmashed -= SetTargetFonalBot;
        GameGuiEventAggregator.Tutor.FinalBotSmashed -= Disable;
        base.OnDestroy();
    }

    private void Enable()
    {
        m_PointerImage.enabled = true;
        enabled = true;
    }

    private void Disable()
    {
        m_PointerImage.enabled = false;
        enabled = false;
    }

    /// <summary>
    /// Runs once, then detaches itself; it switches only the sprite, so m_Target stays on the
    /// balloon.
    /// </summary>
    private void SetTargetFonalBot()
    {
        GameGuiEventAggregator.Tutor.BalloonSmashed -= SetTargetFonalBot;
        m_PointerImage.sprite = pointerSprites[0];
    }

    private void SetTargetBot()
    {
        m_PointerImage.sprite = pointerSprites[0];
    }
    /// <summary>
    /// Detaching SetTargetBot stops later pedal presses from resetting the sprite to index 0 once
    /// the box is the target.
    /// </summary>
    private void SetTargetBox()
    {
        GameGuiEventAggregator.Tutor.PedalPressed -= SetTargetBot;
        m_PointerImage.sprite = pointerSprites[1];
        m_Target = BoxTransform;
    }

    private void SetTargetBalloon()
    {
        GameGuiEventAggregator.Tutor.BoxSmashed -= SetTargetBalloon;
        m_PointerImage.sprite = pointerSprites[2];
        m_Target = BaloonTransform;
    }

    void Start()
    {
        // Half the pointer rect less the image size scaled by the canvas gives the inset; screenW
        // and screenH then become the ellipse semi-axes, squared once here for Update.
        pointerW = m_Pointer.rect.width / 2 - m_PointerImage.rectTransform.sizeDelta.x * mainCanvas.localScale.x;
        pointerH = m_Pointer.rect.height / 2 - m_PointerImage.rectTransform.sizeDelta.y *  mainCanvas.localScale.y;
        screenW = Screen.width / 2f - pointerW;
        screenH = Screen.height / 2f - pointerH;
        sqrScreenW = screenW * screenW;
        sqrScreenH = screenH * screenH;
    }

    void Update()
    {
        // With no target, the last projection is reused.
        if (m_Target != null)
        {
            CameraProjection = m_Camera.WorldToScreenPoint(m_Target.position);
        }
        targetScreenX = CameraProjection.x - screenW; //target.x relative to screen center
        targetScreenY = CameraProjection.y - screenH; //target.y relative to screen center

        sqrTargetX = targetScreenX * targetScreenX;
        sqrTargetY = targetScreenY * targetScreenY;

        // Where the ray toward the target meets the ellipse: x = a·b·tx / sqrt(b²tx² + a²ty²).
        // With a=400, b=300 and target (400, 300) this gives (282.8, 212.1), which satisfies
        // (x/a)²+(y/b)²=1. Multiplying by the sign of z mirrors the point when the target is
        // behind the camera.
        pointerX = Mathf.Sqrt(sqrScreenW * sqrScreenH * sqrTargetX / (sqrScreenH * sqrTargetX + sqrScreenW * sqrTargetY)) * Mathf.Sign(targetScreenX)*Mathf.Sign(CameraProjection.z);
        pointerY = Mathf.Sqrt(sqrScreenW * sqrScreenH * sqrTargetY / (sqrScreenH * sqrTargetX + sqrScreenW * sqrTargetY)) * Mathf.Sign(targetScreenY) * Mathf.Sign(CameraProjection.z);

        absPointerX = Mathf.Abs(pointerX);
        absPointerY = Mathf.Abs(pointerY);
        absTargetX = Mathf.Abs(targetScreenX);
        absTargetY = Mathf.Abs(targetScreenY);

        // When the target lies on either axis, pointerX or pointerY is zero and the arrow keeps
        // its last spot; at the origin itself 0/0 yields NaN, which fails both comparisons.
        if(absPointerX > float.Epsilon && absPointerY > float.Epsilon) 
        {
            // If the target is in front and within the ellipse, the arrow sits on it and grows
            // more transparent toward the centre: alpha is the mean of the two target-to-ellipse
            // distance ratios, and duration 0 applies it at once.
            if (CameraProjection.z > 0 && absPointerX > absTargetX - pointerW && absPointerY > absTargetY)
            {
                m_PointerImage. CrossFadeAlpha(( ( absTargetX - pointerW )/ absPointerX + absTargetY / absPointerY)/2,0, false);
                pointerX = targetScreenX - pointerW ;
                pointerY = targetScreenY;
            }
            else
            {
                m_PointerImage.CrossFadeAlpha(1,0, false);
            }
            pointerPos.x = pointerX;
            pointerPos.y = pointerY;
            m_Pointer.anchoredPosition = pointerPos;       
        }
    }
}
