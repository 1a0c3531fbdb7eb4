/*
 * Start button handler: its coroutine shows a black panel, waits two seconds of scaled time, then
 * loads the scene named "main".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class startBtn : MonoBehaviour
{
    public GameObject blackPanelObj;

    public IEnumerator IE_startButton()
    {
        blackPanelObj.SetActive(true);
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("main");
    }

    public void StartButton()
    {
        StartCoroutine(IE_startButton());
    }
}
