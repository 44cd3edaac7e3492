using UnityEngine;

// Token: 0x02000352 RID: 850
public class GearPickup : MonoBehaviour
{
	// Token: 0x04001863 RID: 6243
	public Gear gear;
}
