/*
 * One weekday's hour-by-hour plan, made of a Week index and a bool array in which true means the
 * hour is served. Clone makes a deep copy of the array, Equals compares the week and then each
 * hour in turn, and GetHashCode packs the set hours into a bitmask mixed with Week.
 */
using System;
using System.Security.Permissions;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Common;
namespace Ralnotro.Lannemex.Punchline.Entities
{
    public class Schedule : ICloneable
        //推广计划时段
    {  
        /// <summary>
        /// 0：周一，以此类推
        /// </summary>
        private int _week;
        public int Week
        {
            get { return _week; }
            set { _week = value; }
        }

        /// <summary>
        /// true: 投放 false:不投放
        /// </summary>
        private bool[] _hours;
        public bool[] Hours
        {
            get { return _hours; }
            set { _hours = value; }
        }

        /// <summary>
        /// Hours is cloned so that edits to the copy do not touch this instance; a null Hours
        /// throws NullReferenceException here.
        /// </summary>
        public object Clone()
        {
            Schedule s = new Schedule();
            s.Week = this.Week;
            s.Hours = this.Hours.Clone() as bool[];
            return s;
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }

            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            Schedule schedule = obj as Schedule;
            if (schedule == null)
            {
                return false;
            }

            if (this.Week != schedule.Week)
            {
                return false;
            }

            // When either array is null the result is false, even when both are null; only the
            // reference check above makes such an instance equal to itself.
            if (this.Hours == null || schedule.Hours == null)
            {
                return false; // one of them is null here.
            }
            if (this.Hours.Length != schedule.Hours.Length)
            {
                return false;
            }

            for (int i = 0, count = this.Hours.Length; i < count; i++)
            {
                if (this.Hours[i] != schedule.Hours[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Example: Week 1 with Hours[0] and Hours[2] set gives a = 5, and 397 ^ 5 = 392. An int
        /// shift uses only the low five bits of its count, so hours past index 31 would reuse
        /// earlier bits.
        /// </summary>
        public override int GetHashCode()
        {
            int a = 0;
            if (this.Hours != null)
            {
                for (int i = 0, count = this.Hours.Length; i < count; i++)
                {
                    if (this.Hours[i])
                    {
                        a = a | (1 << i);
                    }
                }
            }
            return (this.Week * 397) ^ a;
        }
    }
}
