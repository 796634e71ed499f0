/*
 * Turns player input into a CarController.Move call on each physics step. Input is used only while
 * WinLost.StartBattle is set and NGameMenu is in its Normal state; otherwise the car gets zero
 * input. Awake forces Mobile to true, so keyboard axes are read only if Mobile is set to false
 * later. On mobile, the joystick setting read from GlobalStats in Start chooses between
 * CnInputManager axes and the on-screen GUIControl values.
 */
using UnityEngine;

[RequireComponent (typeof (CarController))]
public class CarUserControl : MonoBehaviour
{
    private CarController m_Car; // the car controller we want to use
    /// <summary>
    /// These are static, so every instance shares them and other classes can read them. h is
    /// written only on the keyboard path.
    /// </summary>
    public static float h;
    public static float v;
    float timer;
    bool joystic;
    bool back;
    public bool Mobile = true;

    private void Awake()
    {
        // get the car controller
        m_Car = GetComponent<CarController>();
        Mobile = true;
    }

    private void Start()
    {
        // This is read once, so changing the joystick setting during a scene does not affect this
        // car until it starts again.
        joystic = GlobalStats.Instance.JoystickState;
        v = 1;
        Application.targetFrameRate = 60;
        h = 0;
    }


    private void FixedUpdate()
    {
        if (WinLost.StartBattle)
        {
            if (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Normal)
            {
                if (Mobile == true)
                {
                    if (joystic)
                    {
                        // Pulling the stick down past -0.5 gives full reverse, and back records
                        // that the car was reversing.
                        if (CnControls.CnInputManager.GetAxis("Vertical") < -0.5f)
                        {
                            v = -1;
                            back = true;
                        }
                        else if (CnControls.CnInputManager.GetAxis("Vertical") > -0.5f && CnControls.CnInputManager.GetAxis("Vertical") != 0)
                        {
                            v = 1;
                            back = false;
                        }
                        else if (CnControls.CnInputManager.GetAxis("Vertical") == 0)
                        {
                            if (m_Car.CurrentSpeed > 0 && m_Car.CurrentSpeed < 1)
                            {
                                v = 0f;
                            }
                            else if (back == true)
                            {
                                if (m_Car.CurrentSpeed > 1.5f)
                                {
                                    v = 1;
                                }
                                else
                                {
                                    v = 0;
                                }
                            }
                            else
                            {
                                if (m_Car.CurrentSpeed > 1.5f)
                                {
                                    v = -1;
                                }
                                else
                                {
                                    back = true;
                                    v = 0;
                                }
                            }
                        }
                        // v is passed as both the second and third arguments.
                        m_Car.Move(CnControls.CnInputManager.GetAxis("Horizontal"), v, v, 0);
                    }
                    else
                    {
                        m_Car.Move(GUIControl.Instance.h, GUIControl.Instance.v, GUIControl.Instance.v, 0f);
                    }
                }
                else
                {
                    v = Input.GetAxis("Vertical");
                    h = Input.GetAxis("Horizontal");
                    m_Car.Move(h, v, v, 0f);
                }

            }
            else
            {
                // Zero input stops the car from keeping its last input while the menu is not in
                // its Normal state.
                m_Car.Move(0, 0, 0, 0f);
            }
        }
        else
        {
            m_Car.Move(0, 0, 0, 0f);
        }
    }
    
    void Update()
    {

    }

}
