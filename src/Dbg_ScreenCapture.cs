using UnityEngine;

public class Dbg_ScreenCapture : MonoBehaviour
{
	// Setting
	public UILabel m_label;

	// Parameter
	string m_path;

	// Use this for initialization
	void Start ()
	{
		// Screenshots go to a capture folder beside the data folder.
		m_path = Application.dataPath + "/../capture/";
		if( m_label != null )
		{
			m_label.text = m_path;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( Input.GetKeyDown( KeyCode.Space ) )
		{
			CaptureScreenshot();
		}
	}

	// スクリーンキャプチャ.
	void CaptureScreenshot()
	{
		// The file name holds no year and is only second-accurate. A second capture in the same
		// second overwrites the first.
		string capture_file_name = m_path + System.DateTime.Now.ToString("MMddHHmmss") + ".png";
		Debug.Log("スクリーンキャプチャ：" + capture_file_name);
		Application.CaptureScreenshot( capture_file_name );
	}
}
