/*
 * Moves this object to the mouse pointer's world position every frame.
 */
using UnityEngine;

//这个脚本是为了使屏幕外部的鼠标也能对卡牌产生吸附效果
public class mouse : MonoBehaviour {
	private void Update() {
		transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		transform.position += new Vector3(0, 0, 10);
	}
}
