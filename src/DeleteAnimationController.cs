/*
 * Plays its audio once at start, then destroys its own object once the attached sprite animation
 * stops playing.
 */
using UnityEngine;

public class DeleteAnimationController : MonoBehaviour {
	
	tk2dAnimatedSprite delAnimation;
	
	void Start()
	{
		delAnimation = this.gameObject.GetComponent<tk2dAnimatedSprite>();
		this.audio.Play();
	}
	
	void Update()
	{
		if (!delAnimation.isPlaying())
		{
			Destroy(this.gameObject);
		}
	}
	
	public void SetClip(AudioClip clip)
	{
		this.audio.clip = clip;
	}
}
