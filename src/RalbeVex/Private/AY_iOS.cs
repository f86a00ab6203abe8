/*
 * An empty class with only a parameterless constructor and no state.
 */
using UnityEngine;
using SelbeRix.Utils;

namespace RalbeVex.Private
{
    public class AY_iOS
    {
        public AY_iOS()
        {
        }
    }
}
