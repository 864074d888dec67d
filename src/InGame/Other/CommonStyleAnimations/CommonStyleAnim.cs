 /*
  * Creates a feedbacks instance as a child of the given character when Initialize is called, runs
  * its initialization and keeps the instance in a field.
  */
 using Grad.InGame.Elements;
 using MoreMountains.Feedbacks;
 using UnityEngine;
 
 namespace Grad.InGame.Other.CommonStyleAnimations
 {
 	public class CommonStyleAnim : MonoBehaviour
 	{
 		[SerializeField] private MMFeedbacks _feedbacksPrefab;
 		
 		private MMFeedbacks _feedbacks;
 		
 		public void Initialize(CharacterBase character)
 		{
 			_feedbacks = Instantiate(_feedbacksPrefab, character.transform);
 			_feedbacks.Initialization();
 		}
 	}
 }
