/*
 * Abstract base component that stores an FPSInputState and a Critter reference for subclasses to
 * fill in.
 */
using UnityEngine;

#pragma warning disable CS0649
namespace quicken
{
	public abstract class AMonsterInputProvider : MonoBehaviour
	{
		public FPSInputState state;
		
		public Critter self;
	}
}
