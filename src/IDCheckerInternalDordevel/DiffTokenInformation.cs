/*
 * Compares a local TokenInformation with a remote one, first field by field and then platform
 * entry by platform entry, matched on PlatformName. Combined is the local object itself, so the
 * remote-only entries appended to it also appear in the local Data list.
 */
using System.Collections.Generic;

namespace IDCheckerInternalDordevel
{
    public class DiffTokenInformation
    {
        public IDCheckerInternalDordevel.TokenInformation Combined;
        public ChangeType IsCompleted;
        public ChangeType ApplicationName;
        public ChangeType AmplitudeID;
        public List<ChangeType> Data = new List<ChangeType> ();
        public List<DiffTokenData> DiffData = new List<DiffTokenData> ();

        public DiffTokenInformation (IDCheckerInternalDordevel.TokenInformation local, IDCheckerInternalDordevel.TokenInformation remote)
        {
            Combined = local;

            // With no remote data nothing is compared and every ChangeType field keeps its default
            // value.
            if (remote == null)
                return;

            // Each field is marked Unchanged only when both sides are equal; otherwise it keeps
            // the enum's default value.
            if (local.AmplitudeID == remote.AmplitudeID)
                AmplitudeID = ChangeType.Unchanged;

            if (local.ApplicationName == remote.ApplicationName)
                ApplicationName = ChangeType.Unchanged;

            if (local.IsCompleted == remote.IsCompleted)
                IsCompleted = ChangeType.Unchanged;

            // One Data entry per local platform, in local order: Deleted when the remote side
            // lacks it, otherwise its token diff's Changed flag; matched platforms also get a
            // DiffData entry.
            foreach (var data in local.Data)
            {
                var remoteData = remote.Data.Find ((IDCheckerInternalDordevel.TokenData tokenData) => {
                    return tokenData.PlatformName == data.PlatformName;
                });

                if (remoteData == null)
                {
                    Data.Add (ChangeType.Deleted);
                    continue;
                }

                var changedData = new DiffTokenData (data, remoteData);
                DiffData.Add (changedData);
                Data.Add (changedData.Changed);
            }

            // The second pass picks out platforms that exist only on the remote side: each is
            // recorded as New, gets no DiffData entry, and is appended to Combined.
            foreach (var data in remote.Data)
            {
                var localData = local.Data.Find ((IDCheckerInternalDordevel.TokenData tokenData) => {
                    return tokenData.PlatformName == data.PlatformName;
                });

                if (localData != null)
                    continue;

                Data.Add (ChangeType.New);
                Combined.Data.Add (data);
            }
        }
    }
}
