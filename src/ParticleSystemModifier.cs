/*
 * Recolors and scales an effect to match a damage type, either on Start or when ApplyProperties is
 * called. ApplyProperties scales the object uniformly, sets the color-over-lifetime gradient of
 * every child particle system and clears their live particles.
 */
using UnityEngine;

public class ParticleSystemModifier : MonoBehaviour
{
	public Bullet.DamageType damageType;
	ParticleSystem.ColorOverLifetimeModule colorOverLifetime;
	ParticleSystem[] systems;

	public float multiplier = 1;
	public Gradient colorBallistic;
	public Gradient colorFire;
	public Gradient colorFrost;
	public Gradient colorArmorPiercing;
	public Gradient colorExplosive;

	public bool appplyPropsOnStart;
	bool propsApplied;

	void Start()
	{
		if (appplyPropsOnStart)
		{
			ApplyProperties(damageType, multiplier);
		}
	}

	public void ApplyProperties(Bullet.DamageType _damageType, float _multiplier)
	{
		// A zero multiplier would collapse the scale to nothing, so it is treated as 1.
		if (_multiplier == 0)
		{
			_multiplier = 1;
		}
		transform.localScale = new Vector3(_multiplier, _multiplier, _multiplier);

		if(systems == null)
		{
			// Child systems are looked up once and cached, so systems added later are not
			// recolored.
			systems = GetComponentsInChildren<ParticleSystem>();
		}

		foreach (ParticleSystem child in systems)
		{
			colorOverLifetime = child.colorOverLifetime;
			colorOverLifetime.color = GetCurve(_damageType);
			child.Clear();
		}
	}

	Gradient GetCurve(Bullet.DamageType _dt)
	{
		// Only Ballistic, Fire and Frost have their own gradient; every other type uses
		// colorBallistic.
		switch (_dt)
		{
			case Bullet.DamageType.Ballistic:
				return colorBallistic;
			case Bullet.DamageType.Fire:
				return colorFire;
			case Bullet.DamageType.Frost:
				return colorFrost;
			case Bullet.DamageType.ArmorPiercing:
				return colorBallistic;
			case Bullet.DamageType.Explosive:
				return colorBallistic;
			case Bullet.DamageType.Acid:
				return colorBallistic;
			case Bullet.DamageType.Electicity:
				return colorBallistic;
			case Bullet.DamageType.Healing:
				return colorBallistic;
			default:
				return colorBallistic;
		}
	}
}
