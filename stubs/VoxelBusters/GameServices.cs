// Stand-in for the VoxelBusters Cross Platform Native Plugins (GameServices, LocalUser): the game-services
// login. It signs nobody in: Authenticate fails unless a test's own call has set
// GameServicesStandIn.SignInAllowed, and then it signs in the fixed local test user.
using System;

namespace VoxelBusters.NativePlugins
{
    // Stand-in only: set by tests, never by the game or the host.
    public static class GameServicesStandIn
    {
        public static bool SignInAllowed;
        public const string TestUserName = "Local Test User";
        public const string TestUserId = "local-test-user";
    }

    public class GameServices
    {
        private LocalUser localUser;

        public LocalUser LocalUser
        {
            get
            {
                if (localUser == null) localUser = new LocalUser();
                return localUser;
            }
        }

        public bool IsAvailable()
        {
            return true;
        }
    }

    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }
        public string Name { get; private set; }
        public string Identifier { get; private set; }

        public void Authenticate(Action<bool, string> _onCompletion)
        {
            if (!GameServicesStandIn.SignInAllowed)
            {
                _onCompletion(false, "not signed in");
                return;
            }
            Name = GameServicesStandIn.TestUserName;
            Identifier = GameServicesStandIn.TestUserId;
            IsAuthenticated = true;
            _onCompletion(true, null);
        }

        public void SignOut(Action<bool, string> _onCompletion)
        {
            IsAuthenticated = false;
            Name = null;
            Identifier = null;
            _onCompletion(true, null);
        }
    }
}
