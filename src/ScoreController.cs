/*
 * Tracks the current and best score for a level, shows both on text meshes, derives a star rating
 * and saves score and stars to AppModel.
 */
using UnityEngine;
using AssemblyCSharp;

public class ScoreController : MonoBehaviour {
    public GameObject highScoreText = null;
    public GameObject currentScoreText = null;

    private int highscores = 0;
    private int scores = 0;

    private int stars = 0;

	void Start () {
        UpdateScore();
	}

    public void ChangeScore(int score) {
        this.scores += score;

        currentScoreText.GetComponent<tk2dTextMesh>().text = this.scores.ToString();
        currentScoreText.GetComponent<tk2dTextMesh>().Commit();

        // Once the current score beats the high score, the high score display follows it live.
        if(this.scores > this.highscores) {
            highscores = this.scores;
            highScoreText.GetComponent<tk2dTextMesh>().text = this.highscores.ToString();
            highScoreText.GetComponent<tk2dTextMesh>().Commit();
        }
    }

    public void UpdateScore() {
        this.highscores = AppModel.GetInstance().GetScore();
 
        highScoreText.GetComponent<tk2dTextMesh>().text = this.highscores.ToString();
        highScoreText.GetComponent<tk2dTextMesh>().Commit();

        this.scores = 0;
        currentScoreText.GetComponent<tk2dTextMesh>().text = "0";
        currentScoreText.GetComponent<tk2dTextMesh>().Commit();
    }

    public void SaveHighScore() {
        // Saves only when this run holds the high score, including a tie. The stars saved are
        // whatever CalculateStars last set, or 0 if it never ran.
        if(this.highscores == this.scores) {
            AppModel.GetInstance().SetScore(this.highscores);
            AppModel.GetInstance().SetStars(this.stars);
        }
    }
	
    public int GetHighscore() {
        return this.highscores;
    }

    public int GetScores() {
        return this.scores;
    }

    public int CalculateStars(int unusesUnit, int unitForLevel) {
        int usedUnit = unitForLevel - unusesUnit;

        int starScore = 1500;
        this.stars = 3;
        int scores = this.scores;
        // Each used unit costs 1500 points, and every step that leaves the total negative loses a
        // star. Example: 4000 points with 3 used units gives 2500, 1000, -500, so 2 stars; using
        // no units keeps 3.
        for(int i = 0; i < usedUnit; i++) {
            scores -= starScore;
            if(scores < 0)
                this.stars--;
            if(this.stars == 0)
                break;
        }
        
        return this.stars;
    }
}
