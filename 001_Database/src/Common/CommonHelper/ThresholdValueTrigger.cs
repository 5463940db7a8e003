/*
 * Reports crossings of a fixed integer threshold between successive values.
 */
using UnityEngine;

namespace Common.CommonHelper
{
    public class ThresholdValueTrigger
    {

        int mCurrentValue;
        int mOldValue;
        int mThresholdValue;

        public ThresholdValueTrigger(int thresholdValue , int currentValue)
        {
            this.mCurrentValue = currentValue ;
            this.mOldValue = currentValue;
            this.mThresholdValue = thresholdValue ;
        }

        public bool SetCurrent(int value)
        {
            this.mOldValue = this.mCurrentValue;
            this.mCurrentValue = value;

            // Only a change of side counts: with threshold 10, going from 9 to 10 returns true,
            // while 10 to 15 returns false.
            return ((this.mOldValue < this.mThresholdValue) ^ (this.mCurrentValue < this.mThresholdValue));
        }
    }
}
