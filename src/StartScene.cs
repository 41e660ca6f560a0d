/*
 * Shows a start form of text fields seeded with default engagement values. Pressing Start parses
 * each field to a float, stores it in PlayerPrefs and loads mainScene, where the same keys are
 * read back in Start. Each TextField call returns the edited text, and assigning it back to the
 * field keeps the user's typing across GUI passes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour
{

    string xplane = "40000";
    string yplane = "12000";
    string xrocket = "0";
    string yrocket = "0";
    string vt = "1000";
    string vm = "3000";
    string xnp = "3";
    string xnt = "0";
    string hedeg = "0";




    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {



        GUI.Label(new Rect(10f, 10f, 1000f, 100f), "Plane initial positions: ");
        xplane = GUI.TextField(new Rect(150f, 10f, 100f, 20f), xplane);
        yplane = GUI.TextField(new Rect(255f, 10f, 100f, 20f), yplane);

        GUI.Label(new Rect(10f, 35f, 1000f, 100f), "Rocket initial positions: ");
        xrocket = GUI.TextField(new Rect(150f, 35f, 100f, 20f), xrocket);
        yrocket = GUI.TextField(new Rect(255f, 35f, 100f, 20f), yrocket);

        GUI.Label(new Rect(10f, 60f, 1000f, 100f), "vt");
        vt = GUI.TextField(new Rect(150f, 60f, 100f, 20f), vt);



        GUI.Label(new Rect(10f, 85f, 1000f, 100f), "vm");
        vm = GUI.TextField(new Rect(150f, 85f, 100f, 20f), vm);



        GUI.Label(new Rect(10f, 110f, 1000f, 100f), "xnp");
        xnp = GUI.TextField(new Rect(150f, 110f, 100f, 20f), xnp);



        GUI.Label(new Rect(10f, 135f, 1000f, 100f), "xnt");
        xnt = GUI.TextField(new Rect(150f, 135f, 100f, 20f), xnt);

        GUI.Label(new Rect(10f, 160f, 1000f, 100f), "hedeg");
        hedeg = GUI.TextField(new Rect(150f, 160f, 100f, 20f), hedeg);

        if (GUI.Button(new Rect(10f, 200f, 100f, 50f), "Start"))
        {
            // Input Parameters

            PlayerPrefs.SetFloat("rt2", float.Parse(yplane));
            // Plane x/y map to rt1/rt2 and rocket x/y to rm1/rm2. float.Parse uses the current
            // culture and throws on text it cannot read, so keys after a failing field are not
            // written and the scene is not loaded.
            PlayerPrefs.SetFloat("rt1", float.Parse(xplane));
            PlayerPrefs.SetFloat("rm2", float.Parse(yrocket));
            PlayerPrefs.SetFloat("rm1", float.Parse(xrocket));
            PlayerPrefs.SetFloat("vt", float.Parse(vt));
            PlayerPrefs.SetFloat("vm", float.Parse(vm));
            PlayerPrefs.SetFloat("xnp", float.Parse(xnp));
            PlayerPrefs.SetFloat("xnt", float.Parse(xnt));
            PlayerPrefs.SetFloat("hedeg", float.Parse(hedeg));

            Debug.Log("Done, Loading Scene");
            SceneManager.LoadScene("mainScene");
        }

    }
}
