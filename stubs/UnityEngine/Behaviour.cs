// Stand-in for Unity's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool enabledState = true;

        public bool enabled
        {
            get { return enabledState; }
            set
            {
                if (enabledState == value)
                {
                    return;
                }
                enabledState = value;
                if (owner != null && !owner.isAsset)
                {
                    EngineLoop.RefreshComponent(this);
                }
            }
        }

        /// <summary>
        /// Unity makes this test through the public isActiveAndEnabled; here it is internal.
        /// </summary>
        internal bool isLive
        {
            get { return enabledState && owner != null && owner.activeInHierarchy; }
        }
    }
}
