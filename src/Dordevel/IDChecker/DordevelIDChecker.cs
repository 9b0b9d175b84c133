using IDCheckerInternalDordevel;

namespace Dordevel.IDChecker
{
    // Token look-ups for the ad plugin, from the token set kept in the local token storage.
    public static class DordevelIDChecker
    {
        public static string GetTokenByType(TokenType type)
        {
            return TokenInformation.GetTokenByName(type);
        }

        public static void InitializeLocalTokenStorage()
        {
            TokenInformation.CurrentInstance = TokenInformation.Read();
        }
    }
}
