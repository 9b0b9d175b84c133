/*
 * Compares one platform's ad tokens between a local and a remote TokenData, recording a ChangeType
 * for each token type in Tokens.
 */
using System.Collections.Generic;

namespace IDCheckerInternalDordevel
{
    public class DiffTokenData
    {
        ChangeType _changed;

        public Dictionary<Dordevel.IDChecker.TokenType, ChangeType> Tokens = new Dictionary<Dordevel.IDChecker.TokenType, ChangeType>();

        public DiffTokenData(TokenData local, TokenData remote)
        {
            _changed = ChangeType.Unchanged;

            // Compares token types AdMob_Banner through Unity by cast; both sides must contain every
            // one of those keys, or the dictionary lookup throws.
            for (var i = (int)Dordevel.IDChecker.TokenType.AdMob_Banner; i <= (int)Dordevel.IDChecker.TokenType.Unity; i++)
            {
                Tokens.Add((Dordevel.IDChecker.TokenType)i, _compare(local.Tokens[(Dordevel.IDChecker.TokenType)i], 
                                                                     remote.Tokens[(Dordevel.IDChecker.TokenType)i]));
            }
        }

        /// <summary>
        /// Checks run in order: equal strings are Unchanged, an empty side gives New or Deleted,
        /// and only two different non-empty strings set the overall flag. Example: local empty and
        /// remote "abc" gives New while Changed stays Unchanged.
        /// </summary>
        private ChangeType _compare(string local, string remote)
        {
            if (local == remote) {
                return ChangeType.Unchanged;
            }

            if (local == string.Empty && remote != string.Empty)
            {
                return ChangeType.New;
            }

            if (local != string.Empty && remote == string.Empty)
            {
                return ChangeType.Deleted;
            }

            _changed = ChangeType.Changed;

            return ChangeType.Changed;
        }

        /// <summary>
        /// Reports Changed if any token was replaced by another non-empty value; tokens that were
        /// only added or removed leave it Unchanged.
        /// </summary>
        public ChangeType Changed {
            get {
                return _changed;
            }
        }
    }
}
