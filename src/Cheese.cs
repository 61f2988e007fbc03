/*
 * Takes collision damage of ten times the hitting body's speed, with no special case for rats, and
 * plays a small sound on hits of 10 or more. At zero health it scores Points, plays a sound and a
 * cloud, counts one cheese eaten and destroys itself; otherwise falling below the threshold swaps
 * in a hurt sprite, scores HealthDecay and lowers the threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cheese : MonoBehaviour {
	
	public int Points = 250;
	public int HealthDecay = 50;
	public float Health = 150;
	public Sprite SpriteShownWhenHurt1;
	public Sprite SpriteShownWhenHurt2;
	public ParticleSystem cheeseParticleSystemCloud;
	public AudioSource SmallDamage;
	public AudioClip DestroyDamageAudioClip;
	private float ChangeSpriteHealth;

	Text scoreText;

	public GameObject PopScore;
	void Start () 
	{
		ChangeSpriteHealth = Health - HealthDecay;
		scoreText = GameObject.Find("ScoreText").GetComponent<Text>();
	}

	void popScoreFunction(int popPoints)
	{
		GameObject thePopscore = Instantiate(PopScore) as GameObject;
		thePopscore.GetComponent<TextMesh>().text = popPoints.ToString();
		thePopscore.transform.position = transform.position;
	}

	void CheeseDestroyCloud()
	{
		AudioSource.PlayClipAtPoint(DestroyDamageAudioClip, transform.position);
		ParticleSystem clone = Instantiate (cheeseParticleSystemCloud) as ParticleSystem;
		clone.transform.position = transform.position;
		clone.loop = false;
		clone.Play ();
		Destroy (clone.gameObject, clone.duration);
	}

	void OnCollisionEnter2D (Collision2D col) 
	{
		// Colliders without a body deal no damage.
		if(col.gameObject.GetComponent<Rigidbody2D>() == null)
		{
			return;
		}

		float damage = col.gameObject.GetComponent<Rigidbody2D>().velocity.magnitude * 10;

		if(damage >= 10)
		{
			if(SmallDamage.isPlaying == false)
			{
				SmallDamage.Play();
			}
		}
		
		Health -= damage;
		
		// Death is checked first, so a killing hit earns no HealthDecay bonus.
		if (Health <= 0) {
			popScoreFunction(Points);
			CheeseDestroyCloud();
			LevelScore.setLevelScore(Points);
			scoreText.text = "SCORE\n" + LevelScore.getLevelScore() + "\nHIGHEST\n" + LevelScore.getLevelHighScore();
			// The level's cheese eaten advances once per destroyed cheese, before the object goes.
			LevelScore.setLevelCheeseEaten(1);
			Destroy (gameObject);
		}
		else if (Health < ChangeSpriteHealth) {
			if(Health < HealthDecay) {
				GetComponent<SpriteRenderer>().sprite = SpriteShownWhenHurt2;
			} else {
				GetComponent<SpriteRenderer>().sprite = SpriteShownWhenHurt1;
			}
			
			ChangeSpriteHealth = Health - HealthDecay;						
			LevelScore.setLevelScore(HealthDecay);
			popScoreFunction(HealthDecay);
			scoreText.text = "SCORE\n" + LevelScore.getLevelScore() + "\nHIGHEST\n" + LevelScore.getLevelHighScore();
		}
	}
}
