/*
 * Counts elapsed play time for a level and shows it next to the saved best time. Start loads the
 * carried-over time from LevelManager and the stored best time. StartTiming begins an Invoke loop
 * that reschedules itself and adds timeStep on each tick while not paused. CompleteGame or EndGame
 * stop that loop, and CompleteGame then either hands the time back to LevelManager or records a
 * new best.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeManager : MonoBehaviour {
    public static TimeManager Instance;

    [SerializeField] private float timeStep;
    [SerializeField] private Text textTime;
    [SerializeField] private Text textBestTime;
    [SerializeField] private Text timeOnWinMenu;
    [SerializeField] private Text bestTieOnWinMenu;
    private bool isPause;
    private bool isEndGame;
    private bool haveBestTime;

    private float time;
    private float bestTime;

    public float GetTime {
        get {
            return time;
        }
    }

    private void Awake() {
        Instance = this;
    }

    void Start() {
        if (LevelManager.Instance != null) {
            time = LevelManager.Instance.PassageTime;
            textTime.text = time.ToString("0.00");
            // Best times are stored per level and grade, under LevelManager's key; 0 means no
            // record yet.
            bestTime = PlayerPrefs.GetFloat("bestTime_" + LevelManager.Instance.SelectedLevel.ToString() + "_Grade_" + LevelManager.Instance.SelectJournalGrade.ToString(), 0);
            SetStartBestTime();
        }
    }

    private void SetStartBestTime() {
        // Because 0 also means "no record", a stored best of exactly 0 is shown as "---" and
        // haveBestTime stays false.
        if (bestTime == 0) {
            textBestTime.text = "---";
        }
        else {
            haveBestTime = true;
            textBestTime.text = bestTime.ToString("0.00");
        }
    }

    public void StartTiming() {
        Timer();
    }

    /// <summary>
    /// Each call adds one timeStep and schedules itself timeStep seconds later, so timeStep 0.01
    /// gives about 100 ticks per second. A pause only skips the increment; the loop keeps running
    /// until isEndGame is set.
    /// </summary>
    private void Timer() {
        if (isEndGame) {
            return;
        }

        if (!isPause) {
            time += timeStep;
            textTime.text = time.ToString("0.00");
        }
        Invoke("Timer", timeStep);
    }

    public void Pause() {
        isPause = true;
    }

    public void Play() {
        isPause = false;
    }

    public void FinalVisualizeTime() {
        timeOnWinMenu.text = textTime.text;
        // The win menu copies the best label only when this run beat the record or there was none.
        // It relies on CompleteGame having already written the new time into textBestTime.
        if (time < bestTime || !haveBestTime) {
            bestTieOnWinMenu.text = textBestTime.text;
        }
    }

    /// <summary>
    /// With isEndRunner, the time goes to LevelManager.PassageTime, which Start reads back as the
    /// starting time, and only the label changes. Otherwise a faster or first time is saved through
    /// SetBestTimeOnLevel.
    /// </summary>
    public void CompleteGame(bool isEndRunner = false) {
        // This is set before the null check, so the timer loop stops even when there is no
        // LevelManager.
        isEndGame = true;
        if (LevelManager.Instance == null) {
            return;
        }
        if (isEndRunner) {
            LevelManager.Instance.PassageTime = time;
            if (time < bestTime || !haveBestTime) {
                textBestTime.text = time.ToString("0.00");
            }
        }
        else if (time < bestTime || !haveBestTime) {
            textBestTime.text = time.ToString("0.00");
            LevelManager.Instance.SetBestTimeOnLevel(time);
        }
    }

    public void EndGame() {
        isEndGame = true;
    }
}
