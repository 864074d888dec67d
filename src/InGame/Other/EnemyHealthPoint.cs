/*
 * Empty marker component, spawned per hit point by EnemyHealthBar as its prefab type.
 */
using UnityEngine;

namespace Grad.InGame.Other
{
	public class EnemyHealthPoint : MonoBehaviour
	{
		
	}
}
