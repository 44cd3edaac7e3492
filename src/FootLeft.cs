using UnityEngine;

// Token: 0x02000345 RID: 837
public class FootLeft : MonoBehaviour
{
}
