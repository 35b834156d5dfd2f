/*
 * Holds a private record that pairs an enumerator with a predicate reporting when it is done, plus
 * a follow-up action.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GA_ContinuationManager
    {
        private class EditorCoroutine
        {
            public EditorCoroutine(IEnumerator routine, Func<bool> done)
            {
                this.Routine = routine;
                this.Done = done;
            }
            
            public IEnumerator Routine { get; private set; }
            public Func<bool> Done { get; private set; }
            /// <summary>
            /// Only the class itself can set this, and the constructor leaves it null.
            /// </summary>
            public Action ContinueWith { get; private set; }
        }
    }
}
