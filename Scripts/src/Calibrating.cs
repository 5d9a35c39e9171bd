using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

using dll_3;
using TMPro;
using System.Linq;

/// <summary>
/// A ball that is used to collect GPS and local ARCore points.
/// </summary>
public class Calibrating : MonoBehaviour
{
    public AudioClip enterAudio;
    public AudioClip exitAudio;
    public AudioClip collectedAudio;
    public bool pointCollected;

    private DateTime onTriggerEnterTime;

    /// <summary>
    /// Times amount of seconds that the user has spent inside the calibratio ball since the start.
    /// </summary>
    private float elapsed = 0f;

    /// <summary>
    /// Times the interval in seconds at which messages are to be shown
    /// </summary>
    private float elapsedSinceMessage = 0f;

    /// <summary>
    /// Sorted List of DateTime local to GPSPoints at which GPS points were collected. 
    /// It works as a way to obtain average points in time.
    /// </summary>
    public Dictionary<DateTime, Vector3> localPoints = new Dictionary<DateTime, Vector3>();
    public SortedList<DateTime, GPSPoint> GPSPoints = new SortedList<DateTime, GPSPoint>();

    private int minimumNumberGPSPoints = 3;
    /// <summary>
    /// Interval in seconds between points being stored
    /// </summary>
    public float capturePointEveryXsecond = 1.0f;

    /// <summary>
    /// Time x in seconds that the user must stay within the collider before the app starts collecting data.
    /// </summary>
    private double waitXsecondsToCollect = 4;

    /// <summary>
    /// Just a placeholder value, userd to help logic
    /// </summary>
    public string GPS_NOT_THERE_YET = "GPS_NOT_THERE_YET";



    /// <summary>
    /// Placeholder string to indicate if a message has been yet retreived.
    /// </summary>
    public string message = "GPS_NOT_THERE_YET";

    /// <summary>
    /// Counts the stays left before completion, so a GPS reply requested in an earlier stay is not
    /// added.
    /// </summary>
    private int unfinishedStays = 0;


    /// <summary>
    /// Is called when other collider (in this case, the camera) enters the ball.
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter(Collider other)
    {
        if ( other.name == "CameraCollider" ) {
            onTriggerEnterTime = DateTime.UtcNow;
            AudioSource audioSource = GetComponent<AudioSource>();
            audioSource.clip = enterAudio;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Is called when a camera stays whithin the calibration ball
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerStay(Collider other)
    {
        if ( !pointCollected && other.name == "CameraCollider" ) {
            elapsed+= Time.deltaTime;
            elapsedSinceMessage += Time.deltaTime;
            // Wall-clock time since entering drives the waiting and the display, while elapsed and
            // elapsedSinceMessage only count frames spent inside to pace captures and messages.
            TimeSpan inside_sphere_span = DateTime.UtcNow - onTriggerEnterTime;
            double cumulative = inside_sphere_span.TotalSeconds;
            GameObject goText = GameObject.Find("CalibrationText");
            // Completion depends only on the GPS point count; localPoints may hold more entries
            // because captures run before replies arrive.
            if (GPSPoints.Count < minimumNumberGPSPoints) { 
                if(elapsedSinceMessage >= 1.0f) {
                    // The modulo keeps the leftover fraction, so messages stay at about one per
                    // second even when frames overshoot.
                    elapsedSinceMessage %= 1.0f;
                    if (cumulative > waitXsecondsToCollect) {
                        goText.GetComponent<TextMeshPro>().text = "Please stand still! Collecting points for " + name + ". \r\n" + 
                                                                 " Time: " + (cumulative).ToString("0.0") + "s \r\n" +
                                                                 " Collected GPS points: " + GPSPoints.Count.ToString() +
                                                                 " .";
                    } else {
                        goText.GetComponent<TextMeshPro>().text = "Please stand still! \r\n " + " Wait " + (waitXsecondsToCollect - cumulative).ToString("0.0") +
                                                                 "s to start collecting " +
                                                                 " points for " + name + ".";
                    }
                    
                }
            }  else {// We have the minummum points to make a good decision. Calculate tranformations.
                // Average throws on an empty sequence; this branch runs only with at least
                // minimumNumberGPSPoints entries.
                List<float> accuracyList = GPSPoints.Select(point => point.Value.accuracy).ToList();
                goText.GetComponent<TextMeshPro>().text = "Concluded " + name + "." +
                "\nLocal points collected: " + localPoints.Count + 
                "\n GPS points collected:  " + GPSPoints.Count +
                $" AVG Accu:{accuracyList.Average()}"; 
                // Set before setTransformation and the coroutine so later stay frames skip this
                // block and the transformation is computed only once per ball.
                pointCollected = true;
                GameObject.Find("CalibrationManager").GetComponent<CalibrationManager>().setTransformation();  // Set transformation on Calibration manager as soon as this collider has all necessary points.
                StartCoroutine(finishThisSphere());
            }
            
            //The app requires x amount of seconds before starts collecting points
            // This lets the phone stabilize.
            if (elapsed >= capturePointEveryXsecond && cumulative > waitXsecondsToCollect && !pointCollected) {
                // Keeps the remainder so the capture cadence does not drift.
                elapsed %= capturePointEveryXsecond;
                // Keyed by UtcNow; Dictionary.Add throws on a duplicate key, so two captures at
                // the same timestamp would fail.
                localPoints.Add(DateTime.UtcNow, GameObject.Find("CalibrationManager").GetComponent<CalibrationManager>().getAntenaPosition());
                // GetData is not awaited, so the GPS reply arrives in a later frame and several
                // requests can be in flight at once.
                GetData();
            }
        }
    }

    /// <summary>
    /// Plays sound when ball is collected.
    /// </summary>
    /// <returns></returns>
    IEnumerator finishThisSphere()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.clip = collectedAudio;
        audioSource.Play();

        // Wait until the beep sound is done playing
        yield return new WaitWhile(() => audioSource.isPlaying);

        // Disable ball
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Is called when something exits this ball
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerExit(Collider other)
    {
        // Reset on any exit, even by other colliders, so the next stay frame's message waits a
        // full second.
        elapsedSinceMessage = 0.0f;
        if ( other.name == "CameraCollider" && !pointCollected) {
            AudioSource audioSource = GetComponent<AudioSource>();
            audioSource.clip = exitAudio;
            audioSource.Play();
            GameObject.Find("CalibrationText").GetComponent<TextMeshPro>().text = "Point collection not finished for " + name;
            // Leaving before completion discards every reading, so a sphere's data always comes
            // from one continuous stay.
            localPoints.Clear();
            GPSPoints.Clear();
            unfinishedStays++;
        }
    }

    /// <summary>
    /// Gets GPS data asynchronously from the other app running in the phone
    /// </summary>
    public async void GetData()
    {
        int stay = unfinishedStays;
        Debug.Log("Before glorious async task");

        await Task.Run(async () => // Use Task.Run to execute in a background thread
        {
            Debug.Log("Within glorious async task before try");
        
            try {
                Debug.Log("Within glorious async task in try");
                Debug.Log("Trying to get data...");
                Task<string> getGPSPoint = GetDataFromPhone.GetData(GetDataFromPhone.GetDefaultGateway(), getRequestType:GetDataFromPhone.possibleGetRequest.gPSPoint);
                Debug.Log("task created");
                // message is shared across calls and keeps the last reply; a failed request
                // resets it, so the previous reply is not parsed again below.
                message = await getGPSPoint;
                Debug.Log("task executed");
            } catch (Exception e) {
                Debug.Log("Glorious exception" + e);
                message = GPS_NOT_THERE_YET;
            }
            return;
        });

        Debug.Log("Message before loop got to create GPSPoint for " + this.name + " is: " + message);
        // A stale message yields a GPSPoint whose utcTimeGnss is already present; the key check
        // below is what stops it being counted twice.
        if (stay == unfinishedStays && message != "" && message != GPS_NOT_THERE_YET) {
            Debug.Log("Message got to create GPSPoint for " + this.name + " is: " + message);
            var point =new GPSPoint(message);
            //Ensure there are no duplicates.
            if (!GPSPoints.ContainsKey(point.utcTimeGnss)) {
                GPSPoints.Add(point.utcTimeGnss, point);
            }
        }
    }


    

}
