/*
 * Holds a network error's code and message, plus an action for resuming afterwards.
 */
using System;

namespace App.Net {
    public class NetError {
        public Action Resume;

        public int Code {
            get;
            set;
        }

        public string Message {
            get;
            set;
        }
    }
}
