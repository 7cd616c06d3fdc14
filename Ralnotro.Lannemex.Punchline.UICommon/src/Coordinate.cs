/*
 * An integer X/Y pair that raises PropertyChanged whenever either coordinate is set. Equality, the
 * hash and the == and != operators all work from the two fields, so separate objects with the same
 * X and Y compare equal.
 */
using System;
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class Coordinate:INotifyPropertyChanged
    {
        private int _x;
        private int _y;
        public Coordinate(){}
        public Coordinate(int x,int y)
        {
            _x = x;
            _y = y;
        }
        public int X
        {
            get { return _x; }
            set
            {
                _x = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("X"));
                }
            }
        }

        public int Y
        {
            get { return _y; }
            set
            {
                _y = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Y"));
                }
            }
        }



        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        protected bool Equals(Coordinate other)
        {
            return _x == other._x && _y == other._y;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact type match, so an instance of a subclass never equals a plain
            // Coordinate with the same fields.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Coordinate) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiplication wrap on overflow instead of throwing; for (1,
                // 2) the result is 397 ^ 2 = 399. The hash changes whenever X or Y is set.
                return (_x*397) ^ _y;
            }
        }

        /// <summary>
        /// Object.Equals gives true for two nulls and false when only one is null; otherwise it
        /// calls the overridden Equals.
        /// </summary>
        public static bool operator ==(Coordinate c1, Coordinate c2)
        {
            return Object.Equals(c1,c2);
        }

        public static bool operator !=(Coordinate c1, Coordinate c2)
        {
            return !Object.Equals(c1,c2);
        }
    }
}
