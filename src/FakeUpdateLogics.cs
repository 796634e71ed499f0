/*
 * Drives a fake update screen by reading status strings from localized keys fake_0, fake_1 and so
 * on into Statuses. They are then either handed to AlraTec, whose ChangeStatus and EndShowStatus
 * events update Interface, or stepped through locally in test mode, where Update advances one
 * status every TestTime seconds. Statuses must be loaded before either start path runs.
 */
using UnityEngine;
using System.Collections;

public class FakeUpdateLogics : MonoBehaviour
{
	public FakeUpdateInterface Interface;
	public float TestTime;
  public bool SkipStatuses = true;

  bool test = false;
	int testStatus = 0;
	float testTimer = 0f;
  string[] Statuses;

	void Awake()
	{
		Interface.Status = string.Empty;
		// The interface stays hidden until HandleOnInitComplete enables it, and only if this
		// component is enabled.
		Interface.enabled = false; 
	}

  void HandleOnInitComplete()
  {
    LoadStatuses();
    if ( this.enabled )
    {
      Interface.enabled = true;
		  Interface.Status = Statuses[0];
		  Interface.SetRotateSpeed(0.5f);
    }
  }

  void LoadStatuses()
  {
    LoadViaExtFile();
  }

  void LoadViaExtFile()
  {
    System.Collections.Generic.List<string> statusList = new System.Collections.Generic.List<string>();
    
    bool hadAll = false;
    int k = 0;
    // Reads keys until the first missing one, so fake_0 and fake_1 present with fake_2 absent
    // gives two statuses and ignores any later keys.
    while(!hadAll)
    {
      string key = "fake_" + k.ToString();
      if ( Localizator.HasString( key ) )
      {
        string status = Localizator.GetString( key );
        statusList.Add( status );
        k++;
      }
      else
        hadAll = true;
    }

    Statuses = statusList.ToArray();
  }

  void Start_Normal()
  {
    bool enable = AlraTec.AlraTec.isShowStartPopup( );

    if ( !enable )
      return;

    AlraTec.AlraTec.ChangeStatus += HandleChangeStatus;
    AlraTec.AlraTec.EndShowStatus += HandleEndShowStatus;
    AlraTec.AlraTec.SetStatus( Statuses, !SkipStatuses );
  }

  void Start_Test()
  {
    test = true;
    Test_Next( );
  }

  void Test_Next()
  {
    if (testStatus < Statuses.Length)
    {
			HandleChangeStatus(Statuses[testStatus], 0.5f);
      testTimer = 0.0f;
			testStatus++;
    }
    else
    {
      test = false;
			HandleEndShowStatus();
    }
  }

  void HandleEndShowStatus()
  {
    StartCoroutine("End");
  }

  void HandleChangeStatus(string arg1, float arg2)
  {
		Debug.Log("Change status to " + arg1);
    Interface.Status = arg1;
    Interface.SetRotateSpeed(arg2);
  }

  void Update()
  {
    if (Statuses != null && test)
    {
      // Test_Next resets the timer, so each status shows for just over TestTime seconds; after the
      // last one, test is cleared and Update stops.
      if (testTimer > TestTime)
      {
        Test_Next();
      }
      else
        testTimer += Time.deltaTime;
    }
  }

  IEnumerator End()
  {
    yield return new WaitForSeconds(1);
		Debug.Log("End Fake Update.");
  }
}
