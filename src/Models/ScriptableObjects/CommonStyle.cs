/*
 * Asset holding feedback prefabs for a character's damage, death and spawn effects.
 * InitializeInstance builds a fresh runtime CommonStyle whose fields point to copies of those
 * prefabs placed under the character, and it leaves the asset untouched. The three anim methods
 * play whichever feedbacks the fields hold and finish when those feedbacks complete.
 */
using Grad.InGame.Elements;
using Grad.Util.Helpers;
using MoreMountains.Feedbacks;
using System.Threading.Tasks;
using UnityEngine;

namespace Grad.Models.ScriptableObjects
{
    [CreateAssetMenu(fileName = "NewCommonStyle", menuName = "Scriptable Objects/Styles/Common Style")]
    public class CommonStyle : ScriptableObject
    {
        [SerializeField]
        private MMFeedbacks _takeDamageFeedbacks;

        [SerializeField]
        private MMFeedbacks _dieFeedbacks;

        [SerializeField]
        private MMFeedbacks _spawnFeedbacks;

        #region Public functions
        public CommonStyle InitializeInstance(CharacterBase character)
        {
            var commonStyleInstance = ScriptableObject.CreateInstance<CommonStyle>();

            MMFeedbacks CreateFeedbackInstance(MMFeedbacks feedbackPrefab)
            {
                // Each copy is parented under the character's FeedbacksRoot and initialized with
                // ModelRoot, which binds the effects to this character.
                var feedback = Instantiate(feedbackPrefab, character.FeedbacksRoot.transform);
                feedback.Initialization(character.ModelRoot);
                return feedback;
            }

            // Initialize overwrites the fields of the new instance only, not those of the asset
            // the prefabs came from.
            commonStyleInstance.Initialize(CreateFeedbackInstance(_takeDamageFeedbacks), CreateFeedbackInstance(_dieFeedbacks), CreateFeedbackInstance(_spawnFeedbacks));
            return commonStyleInstance;
        }

        public void Initialize(MMFeedbacks takeDamageFeedbacks, MMFeedbacks dieFeedbacks, MMFeedbacks spawnFeedbacks)
        {
            _takeDamageFeedbacks = takeDamageFeedbacks;
            _dieFeedbacks = dieFeedbacks;
            _spawnFeedbacks = spawnFeedbacks;
        }

        public async Task TakeDamageAnimAsync()
        {
            await _takeDamageFeedbacks.PlayFeedbacksAsync();
        }

        public async Task DieAnimAsync()
        {
            await _dieFeedbacks.PlayFeedbacksAsync();
        }

        public async Task SpawnAnimAsync()
        {
            await _spawnFeedbacks.PlayFeedbacksAsync();
        }
        #endregion
    }
}
