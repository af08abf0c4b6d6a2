/*
 * Adds a dealt card's fruit counts to the game manager's totals, draws it above earlier cards and
 * destroys it after 3.01 seconds.
 */
using UnityEngine;

public class card : MonoBehaviour {
	//这个脚本用来控制三种新卡的逻辑
	private SpriteRenderer sp;
	public int appleCount;
	public int watermelonCount;
	public int bananaCount;
	void Awake()
	{
		sp = GetComponent<SpriteRenderer>();
		sp.sortingOrder =dealer.Manager.z;
		//累加应有的数值
		dealer.Manager.appleCount += appleCount;
		dealer.Manager.waterMelonCount += watermelonCount;
		dealer.Manager.bananaCount += bananaCount;
		Invoke("des", 3.01f);
	}
	void des()
    {
		Destroy(gameObject);
    }
}
