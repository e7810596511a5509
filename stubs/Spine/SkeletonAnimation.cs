// Stand-in for the Spine runtime for Unity (Spine.Unity): SkeletonAnimation without skeleton files.
// The scene or prefab builder gives it the names and lengths of its animations; Update advances
// its AnimationState on scaled time.
using Spine;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        private SkeletonData _skeletonData = new SkeletonData();
        private Skeleton _skeleton;
        private Spine.AnimationState _state;

        /// <summary>
        /// The animation state of this component. A copy made by Instantiate gets a state of its own,
        /// with no handlers and no track playing.
        /// </summary>
        public Spine.AnimationState state
        {
            get
            {
                if (null == _state || !ReferenceEquals(_state.owner, this))
                    _state = new Spine.AnimationState(_skeletonData, this);
                return _state;
            }
        }

        public Skeleton Skeleton
        {
            get
            {
                if (null == _skeleton || !ReferenceEquals(_skeleton.Data, _skeletonData))
                    _skeleton = new Skeleton(_skeletonData);
                return _skeleton;
            }
        }

        /// <summary>Adds an animation that the skeleton file would hold (stand-in only).</summary>
        public void AddAnimation(string name, float duration = 1f)
        {
            _skeletonData.Animations.Add(new Spine.Animation(name, duration));
        }

        void Update()
        {
            state.Update(Time.deltaTime);
        }
    }
}
