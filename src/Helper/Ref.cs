/*
 * Wraps a getter and a setter so a value can be read and written through Value, with the delegates
 * called on every access.
 */
using System;

namespace DRAVETIA.Helper
{
    public class Ref<T>
    {
        public Ref(Func<T> getter, Action<T> setter)
        {
            this.getter = getter;
            this.setter = setter;
        }

        public T Value
        {
            get
            {
                return getter();
            }
            set
            {
                setter(value);
            }
        }

        private Func<T> getter;
        private Action<T> setter;
    }
}
