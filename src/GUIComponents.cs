/*
 * Draws a red overlay each GUI pass with the plane and rocket positions and DataCollector's
 * current xnt. It also offers an Exit button that saves the collected rows and returns to
 * StartScene. Both lookups find a GameObject named DataCollector by name on every call, so the
 * scene needs one carrying that component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIComponents : MonoBehaviour
{

    public GameObject plane, rocket;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnGUI() {

        // These are world units; multiplying by DataCollector's locScale gives simulation units.
        string planeLocationText = string.Format("Plane location: {0:0.00} {1:0.00}", plane.GetComponent<Transform>().position.x, plane.GetComponent<Transform>().position.y);
        string rocketLocationText = string.Format("Rocket location: {0:0.00} {1:0.00}", rocket.GetComponent<Transform>().position.x, rocket.GetComponent<Transform>().position.y);
        string xntText = string.Format("Plane Xnt: {0:0.00}", GameObject.Find("DataCollector").GetComponent<DataCollector>().getXnt());



        GUIStyle guiStyle = new GUIStyle();
        guiStyle.normal.textColor = Color.red;
        GUI.Label(new Rect(0, 0, 200, 100), planeLocationText, guiStyle);
        GUI.Label(new Rect(300, 0, 200, 100), rocketLocationText, guiStyle);
        GUI.Label(new Rect(0, 20, 200, 100), xntText, guiStyle);


        if (GUI.Button(new Rect(600f, 0f, 100f, 100f), "Exit"))
        {
            Debug.Log("Exit Button Pressed");
            GameObject.Find("DataCollector").GetComponent<DataCollector>().saveResults();
            SceneManager.LoadScene("StartScene");
        }
    }
}
