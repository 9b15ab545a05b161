/*
 * Hands out priority numbers per object type, each type counting down through its own range and
 * wrapping back to the top. Awake fills the ranges and publishes the instance through the static
 * link. GetLastPriority returns the current value of the matching range and stores the next one.
 * Infantry has its own bands, chosen by radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class PriorityGenerator:MonoBehaviour
{

    public static PriorityGenerator link;
   
    private Dictionary<ObjectType, Mix_max_last> GeneratePriority;
    private Dictionary<float, Mix_max_last> GeneratePriorityForinfantry;
    /// <summary>
    /// Holds a range and its next value. Being a struct, each change is made on a copy and must be
    /// written back into its dictionary.
    /// </summary>
    private struct Mix_max_last
    {
        public int min;
        public int last;
        public int max;
    }

    private void Awake()
    {
        link = this;
        
        GeneratePriority = new Dictionary<ObjectType, Mix_max_last>();
        // BARRACK starts at 2: the first call returns 2, then 2 - 1 < 2 wraps to 9, so calls yield
        // 2, 9, 8, down to 2, then 9 again. CASTLE alternates 1 and 0.
        GeneratePriority.Add(ObjectType.BARRACK,new Mix_max_last(){min = 2,last = 2, max = 9});
        GeneratePriority.Add(ObjectType.CASTLE,new Mix_max_last(){min = 0,last = 1, max = 1});
        GeneratePriority.Add(ObjectType.TOWER,new Mix_max_last(){min = 2,last = 2, max = 9});
        GeneratePriority.Add(ObjectType.INFANTRY,new Mix_max_last(){min =51,last = 79, max = 79});
        GeneratePriority.Add(ObjectType.PANZER,new Mix_max_last(){min = 10,last = 50, max = 50});
        // Fallback range for types with no entry of their own.
        GeneratePriority.Add(ObjectType.NONE,new Mix_max_last(){min = 80,last = 99, max = 99});

        GeneratePriorityForinfantry = new Dictionary<float, Mix_max_last>();
        // Infantry bands keyed by the smallest radius each one accepts.
        GeneratePriorityForinfantry.Add(21,new Mix_max_last(){min =51,last = 61, max = 61});
        GeneratePriorityForinfantry.Add(16,new Mix_max_last(){min =62,last = 69, max = 69});
        GeneratePriorityForinfantry.Add(0,new Mix_max_last(){min =70,last = 79, max = 79});
    }

    public int GetLastPriority(ObjectType type, float radius)
    {
        int result = 0;
        if (!GeneratePriority.ContainsKey(type))
        {
            type = ObjectType.NONE;
        }

        if (type == ObjectType.INFANTRY)
        {
            Mix_max_last resultlocal = GeneratePriority[type];
            float matchedRadius = -1;
            // The first key visited that is not above radius picks the band. Visited as 21, 16, 0,
            // a radius of 18 gives the 62 to 69 band. A negative radius matches none and keeps the
            // general INFANTRY entry read above.
            foreach (var i in GeneratePriorityForinfantry.Keys)
            {
                  
                if (i <= radius)
                {
                   GeneratePriorityForinfantry.TryGetValue(i,out resultlocal);
                   matchedRadius = i;
                   break;
                }
            }
            result = resultlocal.last;
            resultlocal.last  = resultlocal.last - 1 < resultlocal.min ? resultlocal.max:resultlocal.last-1;
            // -1 means no band matched; band keys are never negative.
            if (matchedRadius == -1)
            {
                GeneratePriority[type] = resultlocal;
            }
            else
            {
                GeneratePriorityForinfantry[matchedRadius] = resultlocal;
            }
            
        }
        else
        {  
            Mix_max_last localM = GeneratePriority[type];
            result = localM.last;
            localM.last  = localM.last - 1 < localM.min ? localM.max:localM.last-1;
            GeneratePriority[type] = localM;
        }
        
        return result;
    }

}
