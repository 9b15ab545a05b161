/*
 * Serializable movement settings. Priority defaults to 50 when omitted, and Clone copies all three
 * values.
 */
using System;

[Serializable]
public class MovementStats : ICloneable{

	public float MoveSpeed;
        public float AgentSize ;
        public int Priority ;

        public MovementStats(float moveSpeed, float size , int priority=50) {
            this.MoveSpeed = moveSpeed;
            this.AgentSize = size;
            this.Priority = priority;
	}



	public object Clone()
	{
		return new MovementStats(MoveSpeed , AgentSize , Priority);
	}
}
