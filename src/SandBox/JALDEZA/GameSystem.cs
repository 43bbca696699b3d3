/*
 * Collects finished repairs in a public list. AddRepairedStatus appends without checking, so a
 * part passed twice appears twice.
 */
using System.Collections.Generic;
using SandBox.SN;
using UnityEngine;

namespace Sandbox.JALDEZA
{
    /// <summary>
    /// Keeps every finished repair, in order.
    /// </summary>
    public class GameSystem : MonoBehaviour
    {
        public List<BaseRepairObject> repairedObjects = new List<BaseRepairObject>();

        public void AddRepairedStatus(BaseRepairObject repairObject)
        {
            repairedObjects.Add(repairObject);
        }
    }
}
