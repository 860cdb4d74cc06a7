using UnityEngine;

public class IntroSceneController : MonoBehaviour
{
	public GameObject	mediaRating;
	
	public GameObject[] loading;
	private	int loadIndex = 0;
	
	// Use this for initialization
	void Start ()
	{
		// The level change fires after two seconds, whatever state the loading animation is in.
		Invoke("NextLevel", 2.0f);
		
		for( int i = 0; i < loading.Length; i ++ )
		{
			loading[i].active = false;
		}
		
		InvokeRepeating( "LoadAnimation", 0.2f, 0.3f );
		
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			mediaRating.active = false;
		}
		else
		{
			// Off iPhone, the rating badge shows only when the platform info reports useTstore.
			mediaRating.active	= AutoActivatorSingleton<PlatformInfo>.Instance.useTstore ? true : false;		
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void	NextLevel()
	{
		// Listeners hear the load message before the notification table is cleared and the scene
		// replaced.
		NotificationCenter.SendMessage( gameObject, "OnMsgLoadLevel" );
		NotificationCenter.Clear();
		
		Application.LoadLevel("Puzzle");
	}
	
	void LoadAnimation()
	{
		// The modulus is Length+1 so the cycle includes a frame with nothing shown; with 3 images
		// shown runs 0,1,2,3 and back to 0.
		int shown = loadIndex % (loading.Length + 1);
		++loadIndex;
		
		for( int i = 0; i < loading.Length; i ++ )
		{
			loading[i].active = (i < shown) ? true : false;
		}
	}
}
