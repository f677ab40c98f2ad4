// Stand-in for in-app billing (UnityEngine.Purchasing, with UnityEngine.Events for the inspector's
// event lists). IAPListener is the store the in-app object starts; an IAPButton asks it for its
// product, and after a short round trip the store answers. No store is reached from here, so every
// purchase comes back unpaid; only the tests may set the store to paid.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A list of calls set in the inspector, run in order.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.Purchasing
{
    public class IAPListener : MonoBehaviour
    {
        internal static IAPListener Instance;
        /// <summary>Whether the store takes payments; set by tests alone.</summary>
        internal static bool paid;

        void OnEnable()
        {
            Instance = this;
            Debug.Log("Billing: store ready");
        }

        internal IEnumerator Answer(IAPButton button)
        {
            yield return new WaitForSeconds(0.5f);
            if (paid)
            {
                Debug.Log("Billing: " + button.productId + " paid");
                button.onPurchaseComplete.Invoke();
            }
            else
            {
                Debug.Log("Billing: " + button.productId + " not paid");
                button.onPurchaseFailed.Invoke();
            }
        }
    }

    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent onClick = new UnityEvent();
        public UnityEvent onPurchaseComplete = new UnityEvent();
        public UnityEvent onPurchaseFailed = new UnityEvent();

        public void Purchase()
        {
            onClick.Invoke();
            if (IAPListener.Instance && IAPListener.Instance.isActiveAndEnabled)
            {
                IAPListener.Instance.StartCoroutine(IAPListener.Instance.Answer(this));
                return;
            }
            Debug.Log("Billing: store not ready");
            onPurchaseFailed.Invoke();
        }
    }
}
