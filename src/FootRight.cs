using UnityEngine;

// Token: 0x02000348 RID: 840
public class FootRight : MonoBehaviour
{
}
