/*
 * Holds one optional Action delegate, null until assigned, exposed through a plain get/set
 * property.
 */
using System;

namespace Days.ClientApplication
{
    public class EventEndCalling
    {
        private Action action = null;

        public EventEndCalling()
        {
        }
        public Action Action
        {
            get { return this.action; }
            set { this.action = value; }
        }
    }
}
