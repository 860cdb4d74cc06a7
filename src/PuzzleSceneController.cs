/*
 * Sets up the puzzle scene in three steps. Awake adds a ConfigNotifyObserver to each tk2dButton
 * under the listed roots. Start loads the city controller and, 0.1 seconds later, PostStart
 * deactivates the stage and puzzle controllers. On Android, Update also turns Escape into an
 * OnMsgEascpe notification.
 */
using UnityEngine;

public class PuzzleSceneController : MonoBehaviour
{
	public GameObject[] listRootObject;
	
	private	float	timeEscape = 0.0f;
	
	void Awake()
	{
		for( int i = 0; i < listRootObject.Length; i++ )
		{
			tk2dButton[] listButton = listRootObject[i].GetComponentsInChildren<tk2dButton>();
			for( int j = 0; j < listButton.Length; j++ )
			{
				// The check keeps a button that already has an observer from getting a second one.
				if( null == listButton[j].gameObject.GetComponent<ConfigNotifyObserver>() )
				{
					listButton[j].gameObject.AddComponent<ConfigNotifyObserver>();
				}
			}
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		SingletonMonoBehaviour<CityController>.Instance.Load();
		Invoke( "PostStart", 0.1f );
	}
	
	void	PostStart()
	{
		SingletonMonoBehaviour<StageController>.Instance.SetActiveRecursively(false);
		SingletonMonoBehaviour<PuzzleController>.Instance.gameObject.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			// GetKey is true for as long as the key is held, so holding Escape repeats the message
			// every 2 seconds. Because timeEscape starts at 0, nothing is sent before Time.time
			// passes 2.
			if(Input.GetKey(KeyCode.Escape) && (Time.time - timeEscape) > 2.0f)
			{
				timeEscape	= Time.time;
				NotificationCenter.SendMessage( gameObject, "OnMsgEascpe" );
			}
		}
	}
}
