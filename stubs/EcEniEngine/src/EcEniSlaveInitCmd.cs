// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): what every init command has, the state
// transitions it runs in and a comment.
using System;
using System.Collections.Generic;

namespace EcEniEngine
{
    public abstract class EcEniSlaveInitCmd
    {
        public enum ETransition
        {
            Unknown,
            IP,
            PS,
            PI,
            SP,
            SO,
            SI,
            OS,
            OP,
            OI,
            IB,
            BI,
            II,
            PP,
            SS
        }

        public static class ETransitionHelper
        {
            /// <summary>
            /// A transition by its two letters ("PS"); Unknown for anything else.
            /// </summary>
            public static ETransition Parse(string text)
            {
                ETransition transition;
                var s = (text ?? "").Trim();
                if (s.Length == 2 && Enum.TryParse(s, true, out transition))
                    return transition;
                return ETransition.Unknown;
            }
        }

        public List<ETransition> Transition { get; private set; } = new List<ETransition>();
        public string Comment { get; set; }
    }
}
