using UnityEngine;

// Token: 0x0200033C RID: 828
public class Eyes : MonoBehaviour
{
	// Token: 0x060018A4 RID: 6308 RVA: 0x000DF6A2 File Offset: 0x000DD8A2
	private void Start()
	{
		this.eyeObjects = base.GetComponentsInChildren<EyeObjects>(true);
		this.death = base.GetComponentInParent<PlayerDeath>();
	}

	// Token: 0x060018A5 RID: 6309 RVA: 0x000DF6BC File Offset: 0x000DD8BC
	public void Update()
	{
		if (!this.death)
		{
			return;
		}
		this.sinceDamage += Time.deltaTime;
		if (this.sinceDamage > 0.2f && !this.openEyes)
		{
			this.OpenEyes();
		}
		if (this.death.dead)
		{
			this.Die();
		}
	}

	// Token: 0x060018A6 RID: 6310 RVA: 0x000DF71C File Offset: 0x000DD91C
	private void CloseEyes()
	{
		if (this.eyeObjects == null)
		{
			return;
		}
		this.openEyes = false;
		for (int i = 0; i < this.eyeObjects.Length; i++)
		{
			this.eyeObjects[i].Blink(false);
		}
	}

	// Token: 0x060018A7 RID: 6311 RVA: 0x000DF760 File Offset: 0x000DD960
	private void OpenEyes()
	{
		if (this.eyeObjects == null)
		{
			return;
		}
		this.openEyes = true;
		for (int i = 0; i < this.eyeObjects.Length; i++)
		{
			this.eyeObjects[i].Blink(true);
		}
	}

	// Token: 0x060018A8 RID: 6312 RVA: 0x000DF7FB File Offset: 0x000DD9FB
	public void Blink()
	{
		if (this.eyeObjects == null)
		{
			return;
		}
		this.sinceDamage = 0f;
		this.openEyes = false;
		this.CloseEyes();
	}

	// Token: 0x060018A9 RID: 6313 RVA: 0x000DF820 File Offset: 0x000DDA20
	public void Die()
	{
		if (this.eyeObjects == null)
		{
			return;
		}
		for (int i = 0; i < this.eyeObjects.Length; i++)
		{
			this.eyeObjects[i].Die();
		}
		base.enabled = false;
	}

	// Token: 0x04001818 RID: 6168
	private EyeObjects[] eyeObjects;

	// Token: 0x04001819 RID: 6169
	private PlayerDeath death;

	// Token: 0x0400181A RID: 6170
	private float sinceDamage;

	// Token: 0x0400181B RID: 6171
	private bool openEyes;
}
