// Stand-in for UnityEngine.CanvasGroup: alpha, interactable and raycast blocking for a subtree.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public bool interactable { get => m_Interactable; set => Set(ref m_Interactable, value); }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => Set(ref m_BlocksRaycasts, value); }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => Set(ref m_IgnoreParentGroups, value); }

        // Unity tells the scripts of the subtree when a group changes.
        void Set(ref bool field, bool value)
        {
            if (field == value)
                return;
            field = value;
            foreach (Transform t in GetComponentsInChildren<Transform>())
                t.SendMessage("OnCanvasGroupChanged", SendMessageOptions.DontRequireReceiver);
        }
    }
}
