// Stand-in for EZObjectPools.EZObjectPool: a pool of PoolSize inactive copies of Template, made when
// the pool wakes; TryGetNextObject activates a free copy at the position, or answers false when every
// copy is in use.
using UnityEngine;

namespace EZObjectPools
{
    public class EZObjectPool : MonoBehaviour
    {
        public GameObject Template;
        public int PoolSize;
        GameObject[] copies = new GameObject[0];

        void Awake()
        {
            copies = new GameObject[PoolSize];
            for (int i = 0; i < PoolSize; i++)
            {
                copies[i] = Instantiate(Template, transform);
                copies[i].SetActive(false);
            }
        }

        public bool TryGetNextObject(Vector3 pos, Quaternion rot, out GameObject obj)
        {
            foreach (GameObject copy in copies)
            {
                if (copy && !copy.activeSelf)
                {
                    copy.transform.position = pos;
                    copy.SetActive(true);
                    obj = copy;
                    return true;
                }
            }
            obj = null;
            return false;
        }
    }
}
