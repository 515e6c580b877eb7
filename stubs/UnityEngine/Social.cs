// Stand-in for the Unity engine (UnityEngine.SocialPlatforms): the sign-in interfaces behind Social.Active; plain, renders nothing.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
    }

    /// <summary>What Social.Active holds; a sign-in plug-in stand-in may set its own.</summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}
