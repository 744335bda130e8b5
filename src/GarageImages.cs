/*
 * Renders one still per garage car. Each of 16 cars moves to its own x slot, 5 units apart, and
 * its matching camera shifts by the same offset. Every camera renders once, then the cars are
 * hidden, the doors set open and the garage animation replayed. Start records start positions, so
 * cams, cars, camStartPos and carStartPos need at least 16 entries each. fromHome, set by the two
 * entry methods, decides whether the garage is opened afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GarageImages : MonoBehaviour 
{
    public Upgrades upgradesScript;
    public SpinCar spinCarContainer; //where cars are held and rotated
    public introScript introObject; //only used to open the garage if coming from queries

    //parents of car rotate object
    public GameObject carRotateParent; //holds rotation so that the car model has an offset angle
    public Animation carAniParent; //holds animation of both the car animation and the opening and closing of garage

    public GameObject cameraHome; //needed to be disabled so that it does not mess with cam3 rendering

    //objects that are to be switched off/on to display it or colour the image
    public Camera[] cams;
    public GameObject[] cars;

    public GameObject[] carDoorsLeft;
    public GameObject[] carDoorsRight;

    private bool fromHome;

	//needed to set position back to normal
	public Vector3[] camStartPos;
	public Vector3[] carStartPos;

    // Use this for initialization
    void Start () 
	{		
		camStartPos[0] = cams[0].transform.position;
		camStartPos[1] = cams[1].transform.position;
		camStartPos[2] = cams[2].transform.position;
		camStartPos[3] = cams[3].transform.position;
		camStartPos[4] = cams[4].transform.position;
		camStartPos[5] = cams[5].transform.position;
		camStartPos[6] = cams[6].transform.position;
		camStartPos[7] = cams[7].transform.position;
		camStartPos[8] = cams[8].transform.position;
		camStartPos[9] = cams[9].transform.position;
		camStartPos[10] = cams[10].transform.position;
		camStartPos[11] = cams[11].transform.position;
		camStartPos[12] = cams[12].transform.position;
		camStartPos[13] = cams[13].transform.position;
		camStartPos[14] = cams[14].transform.position;
		camStartPos[15] = cams[15].transform.position;

		carStartPos[0] = cars[0].transform.position;
		carStartPos[1] = cars[1].transform.position;
		carStartPos[2] = cars[2].transform.position;
		carStartPos[3] = cars[3].transform.position;
		carStartPos[4] = cars[4].transform.position;
		carStartPos[5] = cars[5].transform.position;
		carStartPos[6] = cars[6].transform.position;
		carStartPos[7] = cars[7].transform.position;
		carStartPos[8] = cars[8].transform.position;
		carStartPos[9] = cars[9].transform.position;
		carStartPos[10] = cars[10].transform.position;
		carStartPos[11] = cars[11].transform.position;
		carStartPos[12] = cars[12].transform.position;
		carStartPos[13] = cars[13].transform.position;
		carStartPos[14] = cars[14].transform.position;
		carStartPos[15] = cars[15].transform.position;
    }

    public void takeGarageScreenshots()
    {
        fromHome = true;
        // Started by name, so renaming the coroutine breaks this call without a compile error.
        StartCoroutine("garageScreenshots");
    }

    public void takeGarageScreenshotsBack()
    {
        fromHome = false;
        StartCoroutine("garageScreenshots");
    }

    /// <summary>
    /// Everything runs in a single frame before the final yield.
    /// </summary>
    IEnumerator garageScreenshots()
    {
        print("STARTING COROUTINE");
		spinCarContainer.enabled = false;
		cameraHome.SetActive(false);

        //resetting angle and animation

        carAniParent.Stop();
        // Rotations and position are zeroed so every car is rendered from the same pose.
        carRotateParent.transform.rotation = Quaternion.Euler(0, 0, 0);
		carAniParent.transform.rotation = Quaternion.Euler(0, 0, 0);
		carAniParent.transform.position = new Vector3(0, 0, 0);

		foreach (GameObject carDoorObj in carDoorsLeft)
        {
            carDoorObj.transform.rotation = Quaternion.Euler(0, 0, 0);
        }

        foreach (GameObject carDoorObj in carDoorsRight)
        {
            carDoorObj.transform.rotation = Quaternion.Euler(0, 0, 0);
        }

		// Cars are activated before refreshAll and rendering so both act on visible cars.
		foreach (GameObject car in cars)
		{
			car.SetActive(true);
		}

        print("before bullbars");
        upgradesScript.refreshAll();
        print("after bullbars");
        //moving both cars and camera away to larger x in space to take screenshots
        moveCars();
		moveCameras();

        foreach(Camera cam in cams)
        {
            // Render draws each camera once on demand, with the cars at their offset slots.
            cam.Render();
        }

        foreach (GameObject car in cars)
        {
            car.SetActive(false);
        }

        // Doors are set to fixed open angles, -75 and 75 about x.
        foreach (GameObject carDoorObj in carDoorsLeft)
        {
            carDoorObj.transform.rotation = Quaternion.Euler(-75, 180, 180);
        }

        foreach (GameObject carDoorObj in carDoorsRight)
        {
            carDoorObj.transform.rotation = Quaternion.Euler(75, 180, 180);
        }

        // Rewind restarts the animation from its beginning before Play.
        carAniParent.Rewind();
        carAniParent.Play();

		//moving cars back to normal
		moveCarsBack();
		moveCameras();

		spinCarContainer.enabled = false;

        //opening the garage because we need it to be open if we came in from the beginning of the game, otherwise it must be open already
        if (fromHome)
        {
            introObject.openGarage();
        }

        cameraHome.SetActive(true);

        yield return null;
    }

	/// <summary>
	/// Car i goes to x = 5*(i+1), so car 0 is at 5 and car 15 at 80, keeping its start y with z at
	/// 0.
	/// </summary>
	private void moveCars()
	{
		cars[0].transform.position = new Vector3(5, carStartPos[0].y, 0);
		cars[1].transform.position = new Vector3(10, carStartPos[1].y, 0);
		cars[2].transform.position = new Vector3(15, carStartPos[2].y, 0);
		cars[3].transform.position = new Vector3(20, carStartPos[3].y, 0);
		cars[4].transform.position = new Vector3(25, carStartPos[4].y, 0);
		cars[5].transform.position = new Vector3(30, carStartPos[5].y, 0);
		cars[6].transform.position = new Vector3(35, carStartPos[6].y, 0);
		cars[7].transform.position = new Vector3(40, carStartPos[7].y, 0);
		cars[8].transform.position = new Vector3(45, carStartPos[8].y, 0);
		cars[9].transform.position = new Vector3(50, carStartPos[9].y, 0);
		cars[10].transform.position = new Vector3(55, carStartPos[10].y, 0);
		cars[11].transform.position = new Vector3(60, carStartPos[11].y, 0);
		cars[12].transform.position = new Vector3(65, carStartPos[12].y, 0);
		cars[13].transform.position = new Vector3(70, carStartPos[13].y, 0);
		cars[14].transform.position = new Vector3(75, carStartPos[14].y, 0);
		cars[15].transform.position = new Vector3(80, carStartPos[15].y, 0);
	}

	/// <summary>
	/// Only y comes from carStartPos; x and z are set to 0.
	/// </summary>
	private void moveCarsBack()
	{
		cars[0].transform.position = new Vector3(0, carStartPos[0].y, 0);
		cars[1].transform.position = new Vector3(0, carStartPos[1].y, 0);
		cars[2].transform.position = new Vector3(0, carStartPos[2].y, 0);
		cars[3].transform.position = new Vector3(0, carStartPos[3].y, 0);
		cars[4].transform.position = new Vector3(0, carStartPos[4].y, 0);
		cars[5].transform.position = new Vector3(0, carStartPos[5].y, 0);
		cars[6].transform.position = new Vector3(0, carStartPos[6].y, 0);
		cars[7].transform.position = new Vector3(0, carStartPos[7].y, 0);
		cars[8].transform.position = new Vector3(0, carStartPos[8].y, 0);
		cars[9].transform.position = new Vector3(0, carStartPos[9].y, 0);
		cars[10].transform.position = new Vector3(0, carStartPos[10].y, 0);
		cars[11].transform.position = new Vector3(0, carStartPos[11].y, 0);
		cars[12].transform.position = new Vector3(0, carStartPos[12].y, 0);
		cars[13].transform.position = new Vector3(0, carStartPos[13].y, 0);
		cars[14].transform.position = new Vector3(0, carStartPos[14].y, 0);
		cars[15].transform.position = new Vector3(0, carStartPos[15].y, 0);
	}

	/// <summary>
	/// Camera i moves by the same 5*(i+1) as car i, so it keeps its framing when car i started at x
	/// 0.
	/// </summary>
	private void moveCameras()
	{
		cams[0].transform.position = new Vector3(camStartPos[0].x + 5, camStartPos[0].y, camStartPos[0].z);
		cams[1].transform.position = new Vector3(camStartPos[1].x + 10, camStartPos[1].y, camStartPos[1].z);
		cams[2].transform.position = new Vector3(camStartPos[2].x + 15, camStartPos[2].y, camStartPos[2].z);
		cams[3].transform.position = new Vector3(camStartPos[3].x + 20, camStartPos[3].y, camStartPos[3].z);
		cams[4].transform.position = new Vector3(camStartPos[4].x + 25, camStartPos[4].y, camStartPos[4].z);
		cams[5].transform.position = new Vector3(camStartPos[5].x + 30, camStartPos[5].y, camStartPos[5].z);
		cams[6].transform.position = new Vector3(camStartPos[6].x + 35, camStartPos[6].y, camStartPos[6].z);
		cams[7].transform.position = new Vector3(camStartPos[7].x + 40, camStartPos[7].y, camStartPos[7].z);
		cams[8].transform.position = new Vector3(camStartPos[8].x + 45, camStartPos[8].y, camStartPos[8].z);
		cams[9].transform.position = new Vector3(camStartPos[9].x + 50, camStartPos[9].y, camStartPos[9].z);
		cams[10].transform.position = new Vector3(camStartPos[10].x + 55, camStartPos[10].y, camStartPos[10].z);
		cams[11].transform.position = new Vector3(camStartPos[11].x + 60, camStartPos[11].y, camStartPos[11].z);
		cams[12].transform.position = new Vector3(camStartPos[12].x + 65, camStartPos[12].y, camStartPos[12].z);
		cams[13].transform.position = new Vector3(camStartPos[13].x + 70, camStartPos[13].y, camStartPos[13].z);
		cams[14].transform.position = new Vector3(camStartPos[14].x + 75, camStartPos[14].y, camStartPos[14].z);
		cams[15].transform.position = new Vector3(camStartPos[15].x + 80, camStartPos[15].y, camStartPos[15].z);
	}
}
