/*
 * Animates a UILabel counting from a start value to a goal value over a set time, then can add a
 * small scale tween. SetData must run before StartRolling because it sets the label and the
 * per-second step. Update then advances the value until the remaining distance is smaller than one
 * step, at which point it snaps to the goal.
 */
using UnityEngine;

public class RollingNumEffect : MonoBehaviour
{
	public enum NumType
	{
		_4Int,
		_4Float
	}
	public enum RollType
	{
		_Add,
		_Reduce
	}
	
	private UILabel label;
	NumType numType = NumType._4Int;
	float time = 2f;
	float speed ;
	
	float tempData;
	float allDeltaData;	string prefix = "";	string suffix = "";
	float goalData;
	float startData;
	
	bool rolling = false;
	bool needScale = false;
	
	TweenScale scale;
	RollType rollType;

	void Start ()
	{
		label = GetComponent<UILabel>();
	}

	/// <summary>
	/// Example: start 100, goal 40 and time 2 give allDeltaData 60 and speed 30 per second, so the
	/// label shows start minus progress and falls from 100 to 40. The label is assigned before
	/// Clear because Clear writes to it.
	/// </summary>
	public void SetData( UILabel _label, float _data, float _startData = 0f, string _prefix  = "", string _suffix = "",  float  _time = 2f)
	{
		label = _label;
		label.color = Color.green;
		Clear ();
		startData = _startData;
		goalData = _data;
		allDeltaData = startData - goalData;
		tempData = 0f;
		time = _time;
		speed = allDeltaData / time;
		prefix = _prefix;
		suffix = _suffix;
		label.text = string.Format("{0}" + System.Convert.ToInt32(startData).ToString() + "{1}", prefix, suffix);
	}

	public void StartRolling(bool  _needScale = true,  RollType _rollType = RollType._Reduce)
	{
		needScale = _needScale;
		rollType = _rollType;
		rolling = true;
	}

	void Update ()
	{
		if (!rolling) return;
		float delta  = speed * Time.deltaTime;
		// Snapping to exactly allDeltaData when the next step would overshoot is what lets the
		// equality test below end the roll. With equal start and goal, the roll ends on the first
		// frame.
		if (Mathf.Abs(allDeltaData - tempData) > Mathf.Abs(delta))
		{
			tempData += delta;
		}
		else
		{
			tempData = allDeltaData;
		}
		if(numType  == NumType._4Int)
		{
			label.text  = string.Format("{0}" + System.Convert.ToInt32(startData - tempData).ToString()+ "{1}", prefix, suffix);
		}
		else
		{
			label.text = string.Format("{0}" + (startData - tempData).ToString("0") + "{1}", prefix, suffix);
		}

		if (tempData== allDeltaData)//到达，停止滚动
		{
			rolling = false;
			label.text =  string.Format("{0}" + System.Convert.ToInt32(goalData).ToString() + "{1}", prefix, suffix);
			if(!needScale)return;
			scale = GetComponent<TweenScale>();
			
			// The tween is added only when the object has none, so later rolls on the same object
			// skip it.
			if(scale == null)
			{
				scale = gameObject.AddComponent<TweenScale>();
				label.transform.localScale = Vector3.one;
				scale.from = Vector3.one;
				scale.to = new Vector3(0.98f,0.98f,0.98f);
				scale.duration = 0.1f;
				scale.delay = 0.1f;
				scale.style = UITweener.Style.Once;
				scale.PlayForward();
			}
		}
	}

	public void Clear()
	{
		label.text = "";
		goalData = 0f;
		startData = 0f;
		speed = 0f;
		tempData = 0;
		prefix = "";
		suffix = "";
		time = 2f;
	
	}
}
