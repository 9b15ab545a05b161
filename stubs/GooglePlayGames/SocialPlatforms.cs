// Stand-in for UnityEngine.SocialPlatforms (Unity engine): the local user, achievement and score interfaces of the sign-in service.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    public interface IScore
    {
        long value { get; }
    }
}
