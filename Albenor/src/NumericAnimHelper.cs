/*
 * Counts a number from startNum up or down to endNum over totalTime seconds, writing it to an
 * optional UILabel and raising numericChangeEvt. SetData must be called before PlayAnim. PlayAnim
 * creates and subscribes to a countdown AlbenorTimer only once, then restarts it on each call.
 * TimeUpdate events drive the values in between, and TimeUp sets the final value.
 */
using UnityEngine;

public class NumericAnimHelper 
{
    private int startNum;
    private int endNum;
    private const int intervalFrame = 2;
    private int frameCount;

    private float totalTime;
    private UILabel label;

    private AlbenorTimer timer;

    public NumericAnimHelper()
    { 
    }

    public void SetData(int startNum,int endNum,float time = 0.5f, UILabel label = null)
    {
        this.startNum = startNum;
        this.endNum = endNum;
        this.totalTime= time;
        this.label = label;
    }

    public event AlbenorIntDele numericChangeEvt;

    public void PlayAnim()
    { 
        if(timer == null)
        { 
            timer = AlbenorTimer.GenerateCountDownTimer();
            timer.OnAlbenorTimerEvent += HandleOnTimerEvent;
        }
        // Resetting the counter makes each run start its two-event rhythm from the beginning.
        frameCount = 0;
        timer.StartTimer(totalTime);
    }

    public void StopAnim()
    { 
        if(timer != null)
        {
            timer.StopTimer();
        }
    }

    void HandleOnTimerEvent(AlbenorTimerEvent eventType,float[] paramArray)
    {
        if(eventType == AlbenorTimerEvent.TimeUp)
        { 
            //有可能数字跳动速度快过帧率导致TimeUpdate未被调到而不更新label，所以此处需要赋值为结束态

            UpdateNum(endNum);
        }
        else if(eventType == AlbenorTimerEvent.TimeUpdate)
        { 
            ++ frameCount;
            // The value is updated only on every second TimeUpdate event.
            if(frameCount == intervalFrame)
            { 
                frameCount = 0;
                // Example: start 0, end 100, totalTime 0.5 and LeftTime 0.2 give a fraction of
                // 0.6, so the value is 60. Mathf.Lerp clamps the fraction to the range 0 to 1, and
                // the cast truncates the result.
                UpdateNum((int)Mathf.Lerp(startNum,endNum,(totalTime - timer.LeftTime)/totalTime));
            }
        }
    }

    private void UpdateNum(int num)
    {
        if(label != null)
        {
            label.text = num.ToString();
        }
        if(numericChangeEvt != null)
        { 
            numericChangeEvt(num);
        }
    }
}
