/*
 * Reacts to hits from bodies with a Rigidbody2D: a rat kills the cat at once, anything else deals
 * ten times its speed as damage. Crossing each health threshold swaps in a hurt sprite, scores
 * HealthDecay and lowers the threshold; a rat hit or zero health scores Points, plays a meow and a
 * cloud, refreshes the score text and destroys the cat.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cat : MonoBehaviour {
	
	public float Health = 150;
	public int Points = 2500;
	public Sprite SpriteShownWhenHurt1;
	public Sprite SpriteShownWhenHurt2;
	public int HealthDecay = 50;
	private float ChangeSpriteHealth;
	public AudioSource SmallMeow;
	public AudioClip DeadMeowAudioClip;
	public ParticleSystem catParticleSystemCloud;
	private Text scoreText;
	
	public GameObject PopScore;

	void Start () 
	{
		// With the defaults 150 and 50, the first sprite change comes once health drops below 100.
		ChangeSpriteHealth = Health - HealthDecay;
		scoreText = GameObject.Find("ScoreText").GetComponent<Text>();
	}

	void popScoreFunction(int popPoints)
	{
		GameObject thePopscore = Instantiate(PopScore) as GameObject;
		thePopscore.GetComponent<TextMesh>().text = popPoints.ToString();
		thePopscore.transform.position = transform.position;
	}

	void CatDestroyCloud()
	{
		AudioSource.PlayClipAtPoint(DeadMeowAudioClip, transform.position);

		ParticleSystem clone = Instantiate (catParticleSystemCloud) as ParticleSystem;
		clone.transform.position = transform.position;
		clone.loop = false;
		clone.Play ();
		// Looping is off, so the clone is removed after one cycle.
		Destroy (clone.gameObject, clone.duration);
	}

	void OnCollisionEnter2D (Collision2D col) 
	{	
		if(col.gameObject.GetComponent<Rigidbody2D>() == null)
		{
			return;
		}

		if (col.gameObject.tag == "Rat") 
		{					
			popScoreFunction(Points);
			CatDestroyCloud();

			LevelScore.setLevelScore(Points);
			scoreText.text = "SCORE\n" + LevelScore.getLevelScore() + "\nHIGHEST\n" + LevelScore.getLevelHighScore();
			Destroy (gameObject);
		} 
		else 
		{
			// A body moving at 3 units per second deals 30.
			float damage = col.gameObject.GetComponent<Rigidbody2D>().velocity.magnitude * 10;
			
			Health -= damage;
			if(damage >= 10)
			{
				if(SmallMeow.isPlaying == false)
				{
					SmallMeow.Play();
				}
			}
			
			if (Health < ChangeSpriteHealth) {
				if(Health < HealthDecay) {
					GetComponent<SpriteRenderer>().sprite = SpriteShownWhenHurt2;
				} else {
					GetComponent<SpriteRenderer>().sprite = SpriteShownWhenHurt1;
				}
				
				// Reset from current health, so one hit crossing several thresholds scores
				// HealthDecay only once.
				ChangeSpriteHealth = Health - HealthDecay;						
				LevelScore.setLevelScore(HealthDecay);
				popScoreFunction(HealthDecay);
				scoreText.text = "SCORE\n" + LevelScore.getLevelScore() + "\nHIGHEST\n" + LevelScore.getLevelHighScore();
			}
			
			if (Health <= 0) {
				popScoreFunction(Points);
				CatDestroyCloud();

				LevelScore.setLevelScore(Points);
				scoreText.text = "SCORE\n" + LevelScore.getLevelScore() + "\nHIGHEST\n" + LevelScore.getLevelHighScore();

				Destroy (gameObject);
			}
		}
	}
}
