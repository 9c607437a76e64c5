/*
 * Switches a set of inspector-assigned particle effects on and off. The spin-button hold effect is
 * shown or hidden by activating its GameObject, either at once or after a coroutine delay. The
 * circle effect is turned on and off by toggling emission, while its renderer moves between a
 * front UI sorting layer and the Default layer far behind.
 */
using System.Collections;
using System.Collections.Generic;
using Hellmade.Sound;
using ParticlePlayground;
using Spine.Unity.Modules;
using UnityEngine;

public class ParticleController : MonoBehaviour
{
	public PlaygroundParticlesC SpinButtonParticle;

	public PlaygroundParticlesC SplashBackgroundParticle;

	public PlaygroundParticlesC LobbyCoinParticle;

	public PlaygroundParticlesC SpinButtonHoldParticle;
	
	public PlaygroundParticlesC RectangleParticle;
	public PlaygroundParticlesC SquareParticle;
	public PlaygroundParticlesC CircleParticle;
	public GameObject P;

	public void ShowSpinButtonHoldParticle()
	{
		SpinButtonHoldParticle.gameObject.SetActive(true);
	}

	public void HideSpinButtonHoldParticle()
	{
		SpinButtonHoldParticle.gameObject.SetActive(false);
	}

	/// <summary>
	/// With delay true, a coroutine on this component deactivates the effect after delayTime
	/// seconds, 0.5 by default. Unity stops coroutines when this component's GameObject is
	/// disabled, so if that happens before the wait ends, the effect stays visible.
	/// </summary>
	public void HideSpinButtonHoldParticle( bool delay = false, float delayTime = 0.5f )
	{
		if( delay )
		{
			StartCoroutine(HideParticleAfterDelay(delayTime));
		}
		else
		{
			SpinButtonHoldParticle.gameObject.SetActive(false);
		}
	}

	IEnumerator HideParticleAfterDelay( float delayTime )
	{
		yield return new WaitForSeconds(delayTime);

		SpinButtonHoldParticle.gameObject.SetActive(false);
	}
	
	
	public void ShowCircleParticle()
	{
		CircleParticle.particleSystemRenderer.sortingLayerName = "LowUI";
		CircleParticle.particleSystemRenderer.sortingOrder = 10500;
		CircleParticle.emit = true;
	}
	
	public void HideCircleParticle()
	{
		CircleParticle.particleSystemRenderer.sortingLayerName = "Default";
		CircleParticle.particleSystemRenderer.sortingOrder = -1500;
		CircleParticle.emit = false;
	}
}
