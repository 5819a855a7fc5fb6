/*
 * Behavior Designer action that samples the target GameObject's Animation at its current state in
 * one tick. OnStart caches the component, and OnUpdate samples it and succeeds, or fails if there
 * is no Animation.
 */
using System;
using UnityEngine;


namespace BehaviorDesigner.Runtime.Tasks.Unity.UnityAnimation
{
	[TaskCategory("Unity/Animation")]
	[TaskDescription("Samples animations at the current state. Returns Success.")]
	public class Sample : Action
	{
		[Tooltip("The GameObject that the task operates on. If null the task GameObject is used.")]
		public SharedGameObject targetGameObject;

		private Animation animation;
		private GameObject prevGameObject;

		public override void OnStart()
		{
			var currentGameObject = GetDefaultGameObject(targetGameObject.Value);
			// The component lookup runs again only when the target changes, so a reused task skips
			// GetComponent.
			if (currentGameObject != prevGameObject)
			{
				animation = currentGameObject.GetComponent<Animation>();
				prevGameObject = currentGameObject;
			}
		}

		public override TaskStatus OnUpdate()
		{
			if (animation == null)
			{
				Debug.LogWarning("Animation is null");
				return TaskStatus.Failure;
			}

			animation.Sample();

			return TaskStatus.Success;
		}

		public override void OnReset()
		{
			targetGameObject = null;
		}
	}
}
