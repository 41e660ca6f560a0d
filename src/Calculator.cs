/*
 * Reads the engagement setup from PlayerPrefs and places the plane and rocket objects. Every frame
 * it copies the plane's position into rt1/rt2, runs calcLocation and moves the rocket to the
 * resulting rm1/rm2. calcLocation restarts from beta 0 and aims the rocket along a lead angle. It
 * then integrates a proportional-navigation pursuit until the closing velocity vc turns negative
 * or NaN. All state lives in public fields shared by these methods.
 */
using System;
using UnityEngine;
using System.Text;


public class Calculator : MonoBehaviour
{
    public double vm, vt, xnt, hedeg, xnp, rm1, rm2, rt1, rt2, beta, vt1, vt2;
    public double he, t, s, rtm1, rtm2, rtm, xlam, xlead, thet, vm1, vm2, vtm1, vtm2, vc;
    public double betaold, rt1old, rt2old, rm1old, rm2old, vm1old, vm2old, betad;
    public double am1, am2, xlamd, xnc, h;

    public GameObject plane, rocket;
    // Start is called before the first frame update
    void Start()
    {
        vm = PlayerPrefs.GetFloat("vm");
        vt = PlayerPrefs.GetFloat("vt");
        xnt = PlayerPrefs.GetFloat("xnt");
        xnp = PlayerPrefs.GetFloat("xnp");
        hedeg = PlayerPrefs.GetFloat("hedeg");

        rt1 = PlayerPrefs.GetFloat("rt1");
        rt2 = PlayerPrefs.GetFloat("rt2");
        rm1 = PlayerPrefs.GetFloat("rm1");
        rm2 = PlayerPrefs.GetFloat("rm2");

        plane.transform.position = new Vector3((float)rt1, (float)rt2, 0f);
        rocket.transform.position = new Vector3((float)rm1, (float)rm2, 0f);
    }

    // Update is called once per frame
    void Update()
    {

       
        // calcLocation also integrates rt1/rt2 forward, but only the rocket result is written back
        // to a transform.
        rt1 = plane.transform.position.x;
        rt2 = plane.transform.position.y;
        calcLocation();
        rocket.transform.position = new Vector3((float)rm1, (float)rm2, 0f);

    }

    void calcLocation()
    {

        beta = 0;
        vt1 = -vt * Math.Cos(beta);
        vt2 = vt * Math.Sin(beta);
        // Dividing by 57.3, close to 180/π, puts he in radians.
        he = hedeg / 57.3;
        t = 0.0;
        s = 0.0;
        rtm1 = rt1 - rm1;
        rtm2 = rt2 - rm2;
        rtm = Math.Sqrt(rtm1 * rtm1 + rtm2 * rtm2);
        xlam = Math.Atan2(rtm2, rtm1);
        // With the StartScene defaults (plane 40000,12000; rocket 0,0; vt 1000; vm 3000), xlam ≈
        // 0.2915 rad, so xlead = asin(1000·0.2873/3000) ≈ 0.0959 and thet ≈ 0.387.
        xlead = Math.Asin(vt * Math.Sin(beta + xlam) / vm);
        thet = xlam + xlead;
        vm1 = vm * Math.Cos(thet + he);
        vm2 = vm * Math.Sin(thet + he);
        vtm1 = vt1 - vm1;
        vtm2 = vt2 - vm2;
        // Closing velocity is minus the rate of change of range, and it stays positive while the
        // rocket gains on the plane.
        vc = -((rtm1 * vtm1 + rtm2 * vtm2) / rtm);


        while (true)
        {
            if (vc < 0 || double.IsNaN(vc))
                break;

            // A smaller step is used within 1000 units of range, where the geometry changes
            // fastest.
            if (rtm < 1000)
            {
                h = 0.0002;
            }
            else
            {
                h = 0.01;
            }

            betaold = beta;
            rt1old = rt1;
            rt2old = rt2;
            rm1old = rm1;
            rm2old = rm2;
            vm1old = vm1;
            vm2old = vm2;

            // Pass 1 takes an Euler step from the saved old values to a predicted state. Pass 2
            // re-evaluates the rates there and averages them with the old state, giving a
            // second-order step.
            for (int iteration = 1; iteration <= 2; iteration++)
            {
                rtm1 = rt1 - rm1;
                rtm2 = rt2 - rm2;
                rtm = Math.Sqrt(rtm1 * rtm1 + rtm2 * rtm2);
                vtm1 = vt1 - vm1;
                vtm2 = vt2 - vm2;
                vc = -((rtm1 * vtm1 + rtm2 * vtm2) / rtm);
                xlam = Math.Atan2(rtm2, rtm1);
                // The line-of-sight rate is the cross product of relative position and relative
                // velocity over range squared. xnc = xnp·vc·xlamd is then applied perpendicular to
                // the line of sight.
                xlamd = (rtm1 * vtm2 - rtm2 * vtm1) / (rtm * rtm);
                xnc = xnp * vc * xlamd;
                am1 = -xnc * Math.Sin(xlam);
                am2 = xnc * Math.Cos(xlam);
                vt1 = -vt * Math.Cos(beta);
                vt2 = vt * Math.Sin(beta);
                betad = xnt / vt;

                if (iteration <= 1)
                {
                    beta = betaold + h * betad;
                    rt1 = rt1old + h * vt1;
                    rt2 = rt2old + h * vt2;
                    rm1 = rm1old + h * vm1;
                    rm2 = rm2old + h * vm2;
                    vm1 = vm1old + h * am1;
                    vm2 = vm2old + h * am2;
                    t = t + h;
                }
                else
                {
                    beta = 0.5 * (betaold + beta + h * betad);
                    rt1 = 0.5 * (rt1old + rt1 + h * vt1);
                    rt2 = 0.5 * (rt2old + rt2 + h * vt2);
                    rm1 = 0.5 * (rm1old + rm1 + h * vm1);
                    rm2 = 0.5 * (rm2old + rm2 + h * vm2);
                    vm1 = 0.5 * (vm1old + vm1 + h * am1);
                    vm2 = 0.5 * (vm2old + vm2 + h * am2);
                    s = s + h;

                    // s wraps to zero after each 0.1 of simulated time, and the tolerance absorbs
                    // rounding from repeatedly adding h.
                    if (s >= 0.1 - 0.00001)
                    {
                        s = 0;
                    }
                }
            }
        }

    }


}
