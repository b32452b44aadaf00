/*
 * A character in the picker that, while in the run state, paces left and right in local space
 * between -localHalfWidth and +localHalfWidth, mirroring its scale at each edge. Init must run
 * first, since runDirection starts at 0 and Run then does nothing. Unlock records the id in
 * PlayerPrefs.
 */
using UnityEngine;

public class Player_UI : MonoBehaviour {
	float xLeft;
	float xRight; 
	float runDirection;

	float halfWidth;

	bool _isTriggered = false;
	public bool isTriggered {
		get { return _isTriggered; }
		private set { _isTriggered = value; }
	}

	public bool unlocked = false;

	public int id;

	public int priceBurgers;

	public enum PRICETYPE{ burgers, cash };
	public PRICETYPE priceType;
	public enum STATE{ run, stop};
	STATE _state;
	public STATE state {
		get { return _state; }
		private set { _state = value; }
	}

	public void Init() {
		runDirection = Singleton <GameSettings>.Instance.runSpeed;
		halfWidth = Singleton <GameSettings>.Instance.localHalfWidth;
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if (state == STATE.run) {
			Run ();
		}
	}

	/// <summary>
	/// Only the sign of runDirection is used; speed is read from GameSettings each frame, and the
	/// frame that reaches an edge turns around without moving.
	/// </summary>
	void Run() {
		if (runDirection > 0) {
			if (transform.localPosition.x < halfWidth) {
				transform.localPosition += new Vector3 (Singleton <GameSettings>.Instance.runSpeed * Time.deltaTime, 0, 0);
			} else {
				transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				runDirection *= -1;
			}
		} else if (runDirection < 0) {
			if (transform.localPosition.x > -halfWidth) {
				transform.localPosition += new Vector3 (-Singleton <GameSettings>.Instance.runSpeed * Time.deltaTime, 0, 0);
			} else {
				transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				runDirection *= -1;
			}
		}
	}

	public void StartRunning() {
		state = STATE.run;
	}

	public void StopRunning() {
		state = STATE.stop;
	}

	/// <summary>
	/// Appends the id to the '|'-separated "Unlocked" list unless it is already there; for example,
	/// "1|4" with id 7 becomes "1|4|7", and empty becomes "7". The field is set true either way.
	/// </summary>
	public void Unlock() {
		string unlocked_str = PlayerPrefs.GetString ("Unlocked");
		bool unlocked = false;
		if (unlocked_str.Length > 0) {
			string[] skins_str_array = unlocked_str.Split ('|');
			if (skins_str_array.Length > 0) {
				for (int i = 0; i < skins_str_array.Length; i++) {
					if (int.Parse (skins_str_array [i]) == id) {
						unlocked = true;
					}
				}
			}
		}

		if (unlocked == false) {
			PlayerPrefs.SetString ("Unlocked", unlocked_str.Length > 0 ? unlocked_str + "|" + id : id.ToString ());
		}
		this.unlocked = true;
	}
}
