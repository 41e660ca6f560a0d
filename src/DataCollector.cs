/*
 * Runs a real-time pursuit in which the plane is steered from the keyboard and the rocket follows
 * it by proportional navigation, one Euler step per frame. Start loads parameters from PlayerPrefs
 * and places both objects in world units, which are simulation units divided by locScale. Update
 * moves the plane, converts its position back to simulation units, calls guidanceSimulation3,
 * moves and rotates the rocket, and logs a row. When the rocket stops closing or comes within 70
 * units, the elapsed time is stamped on the last row. OnGUI then pauses the game and shows a
 * window whose Save writes the rows as a CSV file.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Globalization;
using System.Text;
using System;
using UnityEngine.SceneManagement;


public class DataCollector : MonoBehaviour

{
    /// <summary>
    /// Holds the CSV rows with the header first. Each data row has nine strings, and the time
    /// column stays empty until the run ends.
    /// </summary>
    private List<string[]> list;
    private double vm = 0, vt = 0, xnt = 0, hedeg = 0, xnp = 0, rm1 = 0, rm2 = 0, rt1 = 0, rt2 = 0, beta = 0, vt1 = 0, vt2 = 0;
    private double he = 0, t = 0, s = 0, rtm1 = 0, rtm2 = 0, rtm = 0, xlam = 0, xlead = 0, thet = 0, vm1 = 0, vm2 = 0, vtm1 = 0, vtm2 = 0, vc = 0;
    private double betaold = 0, rt1old = 0, rt2old = 0, rm1old = 0, rm2old = 0, vm1old = 0, vm2old = 0, betad = 0;
    private double am1 = 0, am2 = 0, xlamd = 0, xnc = 0, h = 0;

    public GameObject plane, rocket;
    public float locScale = 200;
    public float speedScale = 100.0f;

    DateTime t0, t1;
    double timeInSeconds;
    bool showWindow = false;

    // Start is called before the first frame update
    void Start()
    {
        // Time.timeScale is global and the result window sets it to 0, so it is restored here when
        // the scene is loaded again.
        Time.timeScale = 1;

        list = new List<string[]>();
        list.Add(new string[] { "xplane", "yplane", "xrocket", "yrocket", "vc","xnc","xnt","rtm","time" });

        vm = PlayerPrefs.GetFloat("vm");
        vt = PlayerPrefs.GetFloat("vt");
        xnt = PlayerPrefs.GetFloat("xnt");
        xnp = PlayerPrefs.GetFloat("xnp");
        hedeg = PlayerPrefs.GetFloat("hedeg");
        rt1 = PlayerPrefs.GetFloat("rt1");
        rt2 = PlayerPrefs.GetFloat("rt2");
        rm1 = PlayerPrefs.GetFloat("rm1");
        rm2 = PlayerPrefs.GetFloat("rm2");
        beta = 0;

        plane.transform.position = new Vector3((float)rt1 / locScale, (float)rt2 / locScale, 0f);
        rocket.transform.position = new Vector3((float)rm1 / locScale, (float)rm2 / locScale, -5f);

        t0 = DateTime.Now;
        showWindow = false;

    }

    // Update is called once per frame
    void Update()

    {

        // Full Vertical deflection changes xnt by 2 per second (200/100). xnt then changes vt
        // below, and through betad it also changes beta.
        xnt += 200 * (Input.GetAxis("Vertical") / 100) * Time.deltaTime;
        vt += (float)xnt * Time.deltaTime;
        // The plane always moves along negative x; at vt 1000 and speedScale 100 that is 10 world
        // units per second.
        plane.transform.position += new Vector3(-(((float)vt / speedScale) * Time.deltaTime), 0, 0);

        // Guidance works in simulation units, so the world position is scaled back up by locScale.
        rt1 = plane.transform.position.x * locScale;
        rt2 = plane.transform.position.y * locScale;

        //calculate new positions
        guidanceSimulation3();

        rocket.transform.position = new Vector3((float)rm1 / locScale, (float)rm2 / locScale, -5f);
        rocket.transform.eulerAngles = new Vector3((float)adjustRocketrotation(), 90f, -90f);




        // Rows are added only until the result window opens.
        if (!showWindow)
        {
            list.Add(new string[] { (plane.transform.position.x * locScale).ToString(), (plane.transform.position.y * locScale).ToString(), (rocket.transform.position.x * locScale).ToString(), (rocket.transform.position.y * locScale).ToString(), vc.ToString(), xnc.ToString(), xnt.ToString(), rtm.ToString(), String.Empty });
        }
        

        Debug.Log(vc);

        // The run stops when the range is no longer shrinking or is within 70 units. The
        // showWindow guard makes updateWindowVars run only on the first such frame.
        if (vc <= 0 || rtm <= 70)
        {
            if (!showWindow)
            {
                updateWindowVars();

            }
            showWindow = true;

        }

    }

    public double getXnt()
    {
        return xnt;
    }

    void OnGUI()
    {

        if (showWindow)
        {
            // A zero timeScale makes Time.deltaTime zero, so Update keeps running but nothing
            // moves.
            Time.timeScale = 0;
            GUI.Window(0, new Rect(20, 20, 400, 400), doMyWindow, "my Window");
        }
    }

    void doMyWindow(int windowID)
    {

        GUI.Label(new Rect(10, 20, 1000f, 200f), "RTM: " + rtm.ToString());
        GUI.Label(new Rect(10, 50, 1000f, 200f), "XNC: " + xnc.ToString());
        GUI.Label(new Rect(10, 80, 1000f, 200f), "Time: " + timeInSeconds.ToString());
        // Both buttons reload StartScene; only Save writes the file first.
        if (GUI.Button(new Rect(10, 110, 100, 20), "Save"))
        {
            saveResults();
            SceneManager.LoadScene("StartScene");
        }

        if (GUI.Button(new Rect(10, 140, 100, 20), "Cancel"))
        {
            SceneManager.LoadScene("StartScene");
        }
    }

    void updateWindowVars()
    {

        int count = list.Count;
        t1 = DateTime.Now;
        timeInSeconds = (t1 - t0).TotalSeconds;
        // Update adds the frame's row before this is called, so the last row belongs to the frame
        // that met the stop condition, and its last column is time.
        int length = list[count - 1].Length;
        list[count - 1][length - 1] = timeInSeconds.ToString();
    }

    public void saveResults()
    {
        string delimiter = ",";
        // The comma is replaced by the current culture's list separator; the numbers were also
        // formatted with the current culture by ToString.
        delimiter = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        StringBuilder sb = new StringBuilder();
        int batch = list.Count;


        Debug.Log("length of list: " + batch);
        Debug.Log(delimiter);
        for (int i = 0; i < batch; i++)
        {

            sb.AppendLine(string.Join(delimiter, list[i]));

        }

        string path = getPath();
        Debug.Log(path);
        // The file is opened for append, so a second save within the same second adds to the same
        // file name. WriteLine after the AppendLine rows leaves a trailing blank line.
        StreamWriter writer = new StreamWriter(path, true);

        writer.WriteLine(sb);
        writer.Close();
    }

    private void guidanceSimulation3() {

        vt1 = -vt * Math.Cos(beta);
        vt2 = vt * Math.Sin(beta);

        he = hedeg / 57.3;
        rtm1 = rt1 - rm1;
        rtm2 = rt2 - rm2;
        rtm = Math.Sqrt(rtm1 * rtm1 + rtm2 * rtm2);
        xlam = Math.Atan2(rtm2, rtm1);
        xlead = Math.Asin(vt * Math.Sin(beta + xlam) / vm);
        thet = xlam + xlead;
        // Fields start at zero, so on the first call the rocket velocity is set along thet plus
        // he. Later calls keep the integrated velocity.
        if (vm1 == 0 && vm2 == 0)
        {
            vm1 = vm * Math.Cos(thet + he);
            vm2 = vm * Math.Sin(thet + he);
        }
        vtm1 = vt1 - vm1;
        vtm2 = vt2 - vm2;
        vc = -((rtm1 * vtm1 + rtm2 * vtm2) / rtm);

        xlamd = (rtm1 * vtm2 - rtm2 * vtm1) / (rtm * rtm);
        // The command is xnp times closing velocity times line-of-sight rate, and am1/am2 point
        // perpendicular to the line of sight.
        xnc = xnp * vc * xlamd;
        am1 = -xnc * Math.Sin(xlam);
        am2 = xnc * Math.Cos(xlam);
        // The plane's turn rate comes from xnt divided by speed vt.
        betad = xnt / vt;

        beta = beta + Time.deltaTime * betad;
        // Velocity is advanced before position, so the positions use this frame's new velocity.
        vm1 = vm1 + Time.deltaTime * am1;
        vm2 = vm2 + Time.deltaTime * am2;
        rm1 = rm1 + Time.deltaTime * vm1;
        rm2 = rm2 + Time.deltaTime * vm2;




    }


    private void guidanceSimulation2()
    {

        vt1 = -vt * Math.Cos(beta);
        vt2 = vt * Math.Sin((beta * Math.PI) / 180);

        he = hedeg / 57.3;
        rtm1 = rt1 - rm1;
        rtm2 = rt2 - rm2;
        rtm = Math.Sqrt(rtm1 * rtm1 + rtm2 * rtm2);
        xlam = Math.Atan2(rtm2, rtm1);
        xlead = Math.Asin(vt * Math.Sin((beta * Math.PI) / 180 + (xlam * Math.PI) / 180) / vm);
        thet = xlam + xlead;
        vm1 = vm * Math.Cos((thet * Math.PI) / 180 + (he * Math.PI) / 180);
        vm2 = vm * Math.Sin((thet * Math.PI) / 180 + (he * Math.PI) / 180);
        vtm1 = vt1 - vm1;
        vtm2 = vt2 - vm2;
        vc = -((rtm1 * vtm1 + rtm2 * vtm2) / rtm);
        xnc = xnp * vc * xlam;
        am1 = -xnc * Math.Sin((xlam * Math.PI) / 180);
        am2 = xnc * Math.Cos((xlam * Math.PI) / 180);
        betad = xnt / vt;

        beta = beta + Time.deltaTime * betad;
        vm1 = vm1 + Time.deltaTime * am1;
        vm2 = vm2 + Time.deltaTime * am2;
        rm1 = rm1 + Time.deltaTime * vm1;
        rm2 = rm2 + Time.deltaTime * vm2;



    }

    private void guidanceSimulation()
    {
        vt1 = -vt * Math.Cos(beta);
        vt2 = vt * Math.Sin(beta);
        he = hedeg / 57.3;
        rtm1 = rt1 - rm1;
        rtm2 = rt2 - rm2;
        rtm = Math.Sqrt(rtm1 * rtm1 + rtm2 * rtm2);
        xlam = Math.Atan2(rtm2, rtm1);
        xlead = Math.Asin(vt * Math.Sin(beta + xlam) / vm);
        thet = xlam + xlead;
        vm1 = vm * Math.Cos(thet + he);
        vm2 = vm * Math.Sin(thet + he);
        vtm1 = vt1 - vm1;
        vtm2 = vt2 - vm2;
        vc = -((rtm1 * vtm1 + rtm2 * vtm2) / rtm);
        xnc = xnp * vc * xlam;
        am1 = -xnc * Math.Sin(xlam);
        am2 = xnc * Math.Cos(xlam);
        betad = xnt / vt;

        beta = beta + Time.deltaTime * betad;
        vm1 = vm1 + Time.deltaTime * am1;
        vm2 = vm2 + Time.deltaTime * am2;
        rm1 = rm1 + Time.deltaTime * vm1;
        rm2 = rm2 + Time.deltaTime * vm2;
    }

    /// <summary>
    /// Takes the line-of-sight angle from absolute coordinate differences, converts it to degrees
    /// with the pi value above, and returns 360 minus it. For example, differences 40000 and 12000
    /// give about 16.7°, so the result is about 343.3.
    /// </summary>
    private double adjustRocketrotation()
    {
        double pi = (22.0 / 7);
        double angle = Math.Atan2(Math.Abs(rt2 - rm2), Math.Abs(rt1 - rm1));
        if (angle > -1 * pi && angle < 0)
        {
            angle = Math.Abs(angle);
            angle = (angle * 180) / pi;
            angle = angle + 180;
        }
        else
        {
            angle = (angle * 180) / pi;
        }

        return (360) - angle;
    }

    void OnDestroy()
    {
    }

    private string getPath()
    {
        // The file name is the local time to the second, placed under Application.dataPath.
        string name = DateTime.Now.ToString("dd-MM-yyyy-HHmmss");
        return Application.dataPath + "/" + name + ".csv";

    }



}
