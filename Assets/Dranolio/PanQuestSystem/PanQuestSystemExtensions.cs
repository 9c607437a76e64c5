/*
 * Finds the chain that a quest chain progress is currently on. The scan stops at the first chain
 * that is either completed and not yet expired, or not completed at all, and it passes over any
 * completed chain that has expired. Both overloads apply the same rule; one also reports the index
 * it found. It returns null, and -1 as the index, when the list is empty or every chain is
 * completed and expired.
 */
namespace Assets.Dranolio.PanQuestSystem
{
    static class PanQuestSystemExtensions {
         public static ChainProgress GetCurrentChainProgress(this QuestChainProgress qcp, out int chainIndex) {
            ChainProgress currentChainProgress = null;
            chainIndex = -1;

            for (int i = 0; i < qcp.ChainProgresses.Count; i++) {
                // This test comes first, so a finished chain that has not expired is kept as
                // current rather than moving on to the next one.
                if (qcp.ChainProgresses[i].IsCompleted() && !qcp.ChainProgresses[i].IsExpired()) {
                    
                    chainIndex = i;
                    currentChainProgress = qcp.ChainProgresses[i];
                    break;
                }

                if (!qcp.ChainProgresses[i].IsCompleted()) {
                    chainIndex = i;
                    currentChainProgress = qcp.ChainProgresses[i];
                    break;
                }
            }

            return currentChainProgress;    
        }

         public static ChainProgress GetCurrentChainProgress(this QuestChainProgress qcp) {
            ChainProgress currentChainProgress = null;

            for (int i = 0; i < qcp.ChainProgresses.Count; i++) {
                if (qcp.ChainProgresses[i].IsCompleted() && !qcp.ChainProgresses[i].IsExpired()) {
                    currentChainProgress = qcp.ChainProgresses[i];
                    break;
                }

                if (!qcp.ChainProgresses[i].IsCompleted()) {
                    currentChainProgress = qcp.ChainProgresses[i];
                    break;
                }
            }

            return currentChainProgress;    
        }
    }
}
