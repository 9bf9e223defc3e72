using System;
using UnityEngine;

public class checkPointController : MonoBehaviour
{
    public static int numberOfCheckpoints;

    public byte order;

    public bool finishLine;

    public static GameObject[] checkpointObjects = new GameObject[16];

    // Start is called before the first frame update
    void Start()
    {
        // Every checkpoint's Start recounts Checkpoint-tagged objects and overwrites the shared
        // static count and array, so the last instance to start sets them.
        numberOfCheckpoints = GameObject.FindGameObjectsWithTag("Checkpoint").GetLength(0);

        checkpointObjects = GameObject.FindGameObjectsWithTag("Checkpoint");
        // Names compare as text, so "Checkpoint10" sorts before "Checkpoint2".
        Array.Sort(checkpointObjects, SortByName); 

        // Order 0 marks the finish line.
        if (order == 0) {
           finishLine = true;
        }
        else {
            finishLine = false;
        }
    }

    int SortByName(GameObject x, GameObject y) {
        return x.name.CompareTo(y.name);
    }


}
