/*
 * Holds a fixed table of 32 levels keyed by the four-digit strings "0001" to "0032", each with
 * three objective kinds, a goal list matched to them by index, a move limit and a star count, all
 * kept as static fields. Four lookup methods read the table by switching on the level string, and
 * SetStars is the only method that writes, and it changes nothing but the star counts. Because
 * everything is static, every caller shares the same values, and the star counts last only for the
 * life of the process, starting at 0. Level strings outside the 32 keys get fixed default values
 * rather than an error.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class derives from MonoBehaviour, yet every member is static, so callers reach the table
/// through the class name and need no attached component or instance.
/// </summary>
public class LevelObjectives : MonoBehaviour
{
    /// <summary>
    /// Level 0001's objective kinds. Entry i here pairs with entry i in objectiveGoals0001, and
    /// every level below repeats the same pattern of objectives, goals, move limit and stars.
    /// </summary>
    static List<Objectives> objectives0001 = new List<Objectives>() {
        Objectives.Protons,
        Objectives.Neutrons,
        Objectives.Deltas
    };
    /// <summary>
    /// Goal counts for level 0001, matched by index to objectives0001. All three entries are -1 for
    /// levels 0001 and 0002, and these lookups return -1 unchanged, so any meaning it has is
    /// decided wherever the list is read.
    /// </summary>
    static List<int> objectiveGoals0001 = new List<int>() { -1, -1, -1 };
    /// <summary>
    /// Level 0001's move limit, returned by SetMoveLimit("0001"). At 200 it is far above every
    /// other level, whose limits run from 12 to 50.
    /// </summary>
    static int moveLimit0001 = 200;
    /// <summary>
    /// Star count for level 0001. It starts at 0 on every run and changes only through SetStars,
    /// because nothing here loads or saves it.
    /// </summary>
    static int stars0001 = 0;
    
    static List<Objectives> objectives0002 = new List<Objectives>() {
        Objectives.Protons,
        Objectives.Neutrons,
        Objectives.Deltas
    };
    static List<int> objectiveGoals0002 = new List<int>() { -1, -1, -1 };
    /// <summary>
    /// Level 0002 keeps level 0001's objectives and -1 goals but has a limit of 12, the smallest in
    /// the table.
    /// </summary>
    static int moveLimit0002 = 12;
    static int stars0002 = 0;
    /// <summary>
    /// Levels 0003 to 0010 all use Protons, Neutrons and Deltas, in that order; they differ only in
    /// goals and move limit.
    /// </summary>
    static List<Objectives> objectives0003 = new List<Objectives>() {
        Objectives.Protons,
        Objectives.Neutrons,
        Objectives.Deltas
    };
    /// <summary>
    /// From level 0003 on, the goals are positive counts. Here they pair by index as 3 for Protons,
    /// 3 for Neutrons and 1 for Deltas, with 16 as the move limit.
    /// </summary>
    static List<int> objectiveGoals0003 = new List<int>() { 3, 3, 1 };
    static int moveLimit0003 = 16;
    static int stars0003 = 0;
    static List<Objectives> objectives0004 = new List<Objectives>() {
        Objectives.Protons,
        Objectives.Neutrons,
        Objectives.Deltas
    };
    /// <summary>
    /// Levels 0004 and 0007 share goals 5, 3 and 1 but have limits of 26 and 28. Level 0004's
    /// objective and goal lists also serve as the fallback for unknown level strings.
    /// </summary>
    static List<int> objectiveGoals0004 = new List<int>() { 5, 3, 1 };
    static int moveLimit0004 = 26;
    static int stars0004 = 0;
    static List<Objectives> objectives0005 = new List<Objectives>() {
        Objectives.Protons,
        Objectives.Neutrons,
        Objectives.Deltas
    };
    static List<int> objectiveGoals0005 = new List<int>() { 1, 6, 2 };
    static int moveLimit0005 = 26;
    static int stars0005 = 0;
    static List<Objectives> objectives0006 = new List<Objectives>() {
        Objectives.Protons,
        Objectives.Neutrons,
        Objectives.Deltas
    };
    static List<int> objectiveGoals0006 = new List<int>() { 4, 4, 4 };
    /// <summary>
    /// Level 0006 asks for 4 of each kind within 35 moves. Levels 0009 and 0010 are identical, with
    /// 8 of each within 45.
    /// </summary>
    static int moveLimit0006 = 35;
    static int stars0006 = 0;
    static List<Objectives> objectives0007 = new List<Objectives>() {
        Objectives.Protons,
        Objectives.Neutrons,
        Objectives.Deltas
    };
    static List<int> objectiveGoals0007 = new List<int>() { 5, 3, 1 };
    static int moveLimit0007 = 28;
    static int stars0007 = 0;
    static List<Objectives> objectives0008 = new List<Objectives>() {
        Objectives.Protons,
        Objectives.Neutrons,
        Objectives.Deltas
    };
    static List<int> objectiveGoals0008 = new List<int>() { 5, 5, 4 };
    static int moveLimit0008 = 40;
    static int stars0008 = 0;
    static List<Objectives> objectives0009 = new List<Objectives>() {
        Objectives.Protons,
        Objectives.Neutrons,
        Objectives.Deltas
    };
    static List<int> objectiveGoals0009 = new List<int>() { 8, 8, 8 };
    static int moveLimit0009 = 45;
    static int stars0009 = 0;
    static List<Objectives> objectives0010 = new List<Objectives>() {
        Objectives.Protons,
        Objectives.Neutrons,
        Objectives.Deltas
    };
    static List<int> objectiveGoals0010 = new List<int>() { 8, 8, 8 };
    static int moveLimit0010 = 45;
    static int stars0010 = 0;
    /// <summary>
    /// Levels 0011 to 0020 switch to other objective kinds. Each odd level has a lower move limit
    /// and smaller goals, entry by entry, than the even level after it, and every even level uses
    /// 8, 8 and 5 within 50 moves.
    /// </summary>
    static List<Objectives> objectives0011 = new List<Objectives>() {
        Objectives.SigmaPlus,
        Objectives.XiNaught,
        Objectives.OmegaMinus
    };
    static List<int> objectiveGoals0011 = new List<int>() { 3, 6, 1 };
    static int moveLimit0011 = 26;
    static int stars0011 = 0;
    static List<Objectives> objectives0012 = new List<Objectives>() {
        Objectives.SigmaPlus,
        Objectives.XiNaught,
        Objectives.OmegaMinus
    };
    static List<int> objectiveGoals0012 = new List<int>() { 8, 8, 5 };
    static int moveLimit0012 = 50;
    static int stars0012 = 0;
    /// <summary>
    /// Levels 0013 and 0014 use SigmaMinus, XiMinus and OmegaMinus, with limits of 26 and 50.
    /// </summary>
    static List<Objectives> objectives0013 = new List<Objectives>() {
        Objectives.SigmaMinus,
        Objectives.XiMinus,
        Objectives.OmegaMinus
    };
    static List<int> objectiveGoals0013 = new List<int>() { 4, 6, 3 };
    static int moveLimit0013 = 26;
    static int stars0013 = 0;
    static List<Objectives> objectives0014 = new List<Objectives>() {
        Objectives.SigmaMinus,
        Objectives.XiMinus,
        Objectives.OmegaMinus
    };
    static List<int> objectiveGoals0014 = new List<int>() { 8, 8, 5 };
    static int moveLimit0014 = 50;
    static int stars0014 = 0;
    /// <summary>
    /// Levels 0015 to 0020 use charmed objective kinds. Only level 0015 departs from the odd-level
    /// limit of 30, with a limit of 32.
    /// </summary>
    static List<Objectives> objectives0015 = new List<Objectives>() {
        Objectives.CharmedSigmaPlusPlus,
        Objectives.DoublyCharmedXiPlusPlus,
        Objectives.TripleCharmedOmega
    };
    static List<int> objectiveGoals0015 = new List<int>() { 6, 4, 3 };
    static int moveLimit0015 = 32;
    static int stars0015 = 0;
    static List<Objectives> objectives0016 = new List<Objectives>() {
        Objectives.CharmedSigmaPlusPlus,
        Objectives.DoublyCharmedXiPlusPlus,
        Objectives.TripleCharmedOmega
    };
    static List<int> objectiveGoals0016 = new List<int>() { 8, 8, 5 };
    static int moveLimit0016 = 50;
    static int stars0016 = 0;
    static List<Objectives> objectives0017 = new List<Objectives>() {
        Objectives.CharmedSigmaNaught,
        Objectives.DoublyCharmedXiPlus,
        Objectives.TripleCharmedOmega
    };
    static List<int> objectiveGoals0017 = new List<int>() { 4, 4, 4 };
    static int moveLimit0017 = 30;
    static int stars0017 = 0;
    static List<Objectives> objectives0018 = new List<Objectives>() {
        Objectives.CharmedSigmaNaught,
        Objectives.DoublyCharmedXiPlus,
        Objectives.TripleCharmedOmega
    };
    static List<int> objectiveGoals0018 = new List<int>() { 8, 8, 5 };
    static int moveLimit0018 = 50;
    static int stars0018 = 0;
    /// <summary>
    /// Level 0019 ends with OmegaMinus, while level 0020 ends with TripleCharmedOmega; each list is
    /// read exactly as written.
    /// </summary>
    static List<Objectives> objectives0019 = new List<Objectives>() {
        Objectives.CharmedOmegaNaught,
        Objectives.DoublyCharmedOmegaPlus,
        Objectives.OmegaMinus
    };
    static List<int> objectiveGoals0019 = new List<int>() { 4, 4, 4 };
    static int moveLimit0019 = 30;
    static int stars0019 = 0;
    static List<Objectives> objectives0020 = new List<Objectives>() {
        Objectives.CharmedOmegaNaught,
        Objectives.DoublyCharmedOmegaPlus,
        Objectives.TripleCharmedOmega
    };
    static List<int> objectiveGoals0020 = new List<int>() { 8, 8, 5 };
    static int moveLimit0020 = 50;
    static int stars0020 = 0;
    /// <summary>
    /// Every level from 0021 to 0032 has a move limit of 30. Level 0021's goals are 4, 4 and -1,
    /// with -1 on the third entry, and levels 0022 to 0032 all use 4, 3 and 2.
    /// </summary>
    static List<Objectives> objectives0021 = new List<Objectives>() {
        Objectives.Protons,
        Objectives.DeltaPlus,
        Objectives.Deltas
    };
    static List<int> objectiveGoals0021 = new List<int>() { 4, 4, -1 };
    static int moveLimit0021 = 30;
    static int stars0021 = 0;
    static List<Objectives> objectives0022 = new List<Objectives>() {
        Objectives.Neutrons,
        Objectives.DeltaNaught,
        Objectives.DeltaPlusPlus
    };
    static List<int> objectiveGoals0022 = new List<int>() { 4, 3, 2 };
    static int moveLimit0022 = 30;
    static int stars0022 = 0;
    /// <summary>
    /// Levels 0023 to 0032 each pair a kind with its Star-named counterpart in the first two
    /// entries, then add a third kind.
    /// </summary>
    static List<Objectives> objectives0023 = new List<Objectives>() {
        Objectives.SigmaPlus,
        Objectives.SigmaStarPlus,
        Objectives.OmegaMinus
    };
    static List<int> objectiveGoals0023 = new List<int>() { 4, 3, 2 };
    static int moveLimit0023 = 30;
    static int stars0023 = 0;
    static List<Objectives> objectives0024 = new List<Objectives>() {
        Objectives.XiNaught,
        Objectives.XiStarNaught,
        Objectives.DeltaPlusPlus
    };
    static List<int> objectiveGoals0024 = new List<int>() { 4, 3, 2 };
    static int moveLimit0024 = 30;
    static int stars0024 = 0;
    static List<Objectives> objectives0025 = new List<Objectives>() {
        Objectives.SigmaMinus,
        Objectives.SigmaStarMinus,
        Objectives.OmegaMinus
    };
    static List<int> objectiveGoals0025 = new List<int>() { 4, 3, 2 };
    static int moveLimit0025 = 30;
    static int stars0025 = 0;
    static List<Objectives> objectives0026 = new List<Objectives>() {
        Objectives.XiMinus,
        Objectives.XiStarMinus,
        Objectives.DeltaMinus
    };
    static List<int> objectiveGoals0026 = new List<int>() { 4, 3, 2 };
    static int moveLimit0026 = 30;
    static int stars0026 = 0;
    static List<Objectives> objectives0027 = new List<Objectives>() {
        Objectives.CharmedSigmaPlusPlus,
        Objectives.CharmedSigmaStarPlusPlus,
        Objectives.TripleCharmedOmega
    };
    static List<int> objectiveGoals0027 = new List<int>() { 4, 3, 2 };
    static int moveLimit0027 = 30;
    static int stars0027 = 0;
    static List<Objectives> objectives0028 = new List<Objectives>() {
        Objectives.DoublyCharmedXiPlusPlus,
        Objectives.DoublyCharmedXiStarPlusPlus,
        Objectives.DeltaPlusPlus
    };
    static List<int> objectiveGoals0028 = new List<int>() { 4, 3, 2 };
    static int moveLimit0028 = 30;
    static int stars0028 = 0;
    static List<Objectives> objectives0029 = new List<Objectives>() {
        Objectives.CharmedSigmaNaught,
        Objectives.CharmedSigmaStarNaught,
        Objectives.TripleCharmedOmega
    };
    static List<int> objectiveGoals0029 = new List<int>() { 4, 3, 2 };
    static int moveLimit0029 = 30;
    static int stars0029 = 0;
    static List<Objectives> objectives0030 = new List<Objectives>() {
        Objectives.DoublyCharmedXiPlus,
        Objectives.DoublyCharmedXiStarPlus,
        Objectives.DeltaMinus
    };
    static List<int> objectiveGoals0030 = new List<int>() { 4, 3, 2 };
    static int moveLimit0030 = 30;
    static int stars0030 = 0;
    static List<Objectives> objectives0031 = new List<Objectives>() {
        Objectives.CharmedOmegaNaught,
        Objectives.CharmedOmegaStarNaught,
        Objectives.TripleCharmedOmega
    };
    static List<int> objectiveGoals0031 = new List<int>() { 4, 3, 2 };
    static int moveLimit0031 = 30;
    static int stars0031 = 0;
    static List<Objectives> objectives0032 = new List<Objectives>() {
        Objectives.DoublyCharmedOmegaPlus,
        Objectives.DoublyCharmedOmegaStarPlus,
        Objectives.OmegaMinus
    };
    static List<int> objectiveGoals0032 = new List<int>() { 4, 3, 2 };
    static int moveLimit0032 = 30;
    static int stars0032 = 0;

    /// <summary>
    /// Stores n as the star count for the given level. n is not range-checked, so any int,
    /// including a negative value or one above 3, is kept and later returned by GetStars. A string
    /// outside "0001" to "0032", or null, matches no case, and the call changes nothing.
    /// </summary>
    public static void SetStars(string level, int n) {
        switch (level) {
            // Keys must match exactly, leading zeros included, so "1" or "001" reaches no case.
            // The same holds in every lookup below.
            case "0001":
                stars0001 = n;
                break;
            case "0002":
                stars0002 = n;
                break;
            case "0003":
                stars0003 = n;
                break;
            case "0004":
                stars0004 = n;
                break;
            case "0005":
                stars0005 = n;
                break;
            case "0006":
                stars0006 = n;
                break;
            case "0007":
                stars0007 = n;
                break;
            case "0008":
                stars0008 = n;
                break;
            case "0009":
                stars0009 = n;
                break;
            case "0010":
                stars0010 = n;
                break;
            case "0011":
                stars0011 = n;
                break;
            case "0012":
                stars0012 = n;
                break;
            case "0013":
                stars0013 = n;
                break;
            case "0014":
                stars0014 = n;
                break;
            case "0015":
                stars0015 = n;
                break;
            case "0016":
                stars0016 = n;
                break;
            case "0017":
                stars0017 = n;
                break;
            case "0018":
                stars0018 = n;
                break;
            case "0019":
                stars0019 = n;
                break;
            case "0020":
                stars0020 = n;
                break;
            case "0021":
                stars0021 = n;
                break;
            case "0022":
                stars0022 = n;
                break;
            case "0023":
                stars0023 = n;
                break;
            case "0024":
                stars0024 = n;
                break;
            case "0025":
                stars0025 = n;
                break;
            case "0026":
                stars0026 = n;
                break;
            case "0027":
                stars0027 = n;
                break;
            case "0028":
                stars0028 = n;
                break;
            case "0029":
                stars0029 = n;
                break;
            case "0030":
                stars0030 = n;
                break;
            case "0031":
                stars0031 = n;
                break;
            case "0032":
                stars0032 = n;
                break;
        }
    }

    /// <summary>
    /// Returns the star count last stored by SetStars for this level, or the starting 0 if it has
    /// not been set during this run.
    /// </summary>
    public static int GetStars(string level) {
        switch (level) {
            case "0001":
                return stars0001;
            case "0002":
                return stars0002;
            case "0003":
                return stars0003;
            case "0004":
                return stars0004;
            case "0005":
                return stars0005;
            case "0006":
                return stars0006;
            case "0007":
                return stars0007;
            case "0008":
                return stars0008;
            case "0009":
                return stars0009;
            case "0010":
                return stars0010;
            case "0011":
                return stars0011;
            case "0012":
                return stars0012;
            case "0013":
                return stars0013;
            case "0014":
                return stars0014;
            case "0015":
                return stars0015;
            case "0016":
                return stars0016;
            case "0017":
                return stars0017;
            case "0018":
                return stars0018;
            case "0019":
                return stars0019;
            case "0020":
                return stars0020;
            case "0021":
                return stars0021;
            case "0022":
                return stars0022;
            case "0023":
                return stars0023;
            case "0024":
                return stars0024;
            case "0025":
                return stars0025;
            case "0026":
                return stars0026;
            case "0027":
                return stars0027;
            case "0028":
                return stars0028;
            case "0029":
                return stars0029;
            case "0030":
                return stars0030;
            case "0031":
                return stars0031;
            case "0032":
                return stars0032;
        }
        // Any level string with no matching case, including null, ends here. An unknown level
        // therefore reads as 0 stars, the same as a known level that has never been set.
        return 0;
    }

    /// <summary>
    /// Only reads, and does not change, the level's move limit. For example, "0004" gives 26 and
    /// "0021" gives 30.
    /// </summary>
    public static int SetMoveLimit(string level) {
        switch (level) {
            case "0001":
                return moveLimit0001;
            case "0002":
                return moveLimit0002;
            case "0003":
                return moveLimit0003;
            case "0004":
                return moveLimit0004;
            case "0005":
                return moveLimit0005;
            case "0006":
                return moveLimit0006;
            case "0007":
                return moveLimit0007;
            case "0008":
                return moveLimit0008;
            case "0009":
                return moveLimit0009;
            case "0010":
                return moveLimit0010;
            case "0011":
                return moveLimit0011;
            case "0012":
                return moveLimit0012;
            case "0013":
                return moveLimit0013;
            case "0014":
                return moveLimit0014;
            case "0015":
                return moveLimit0015;
            case "0016":
                return moveLimit0016;
            case "0017":
                return moveLimit0017;
            case "0018":
                return moveLimit0018;
            case "0019":
                return moveLimit0019;
            case "0020":
                return moveLimit0020;
            case "0021":
                return moveLimit0021;
            case "0022":
                return moveLimit0022;
            case "0023":
                return moveLimit0023;
            case "0024":
                return moveLimit0024;
            case "0025":
                return moveLimit0025;
            case "0026":
                return moveLimit0026;
            case "0027":
                return moveLimit0027;
            case "0028":
                return moveLimit0028;
            case "0029":
                return moveLimit0029;
            case "0030":
                return moveLimit0030;
            case "0031":
                return moveLimit0031;
            case "0032":
                return moveLimit0032;
        }
        // An unknown or null level string gets a move limit of 1.
        return 1;
    }

    /// <summary>
    /// Returns the level's objective list itself, not a copy. Anything the caller adds, removes or
    /// reorders stays in the static field and is seen by every later call for that level, and by
    /// the fallback if the list belongs to level 0004.
    /// </summary>
    public static List<Objectives> SetObjectivesList(string level) {
        switch (level) {
            case "0001":
                return objectives0001;
            case "0002":
                return objectives0002;
            case "0003":
                return objectives0003;
            case "0004":
                return objectives0004;
            case "0005":
                return objectives0005;
            case "0006":
                return objectives0006;
            case "0007":
                return objectives0007;
            case "0008":
                return objectives0008;
            case "0009":
                return objectives0009;
            case "0010":
                return objectives0010;
            case "0011":
                return objectives0011;
            case "0012":
                return objectives0012;
            case "0013":
                return objectives0013;
            case "0014":
                return objectives0014;
            case "0015":
                return objectives0015;
            case "0016":
                return objectives0016;
            case "0017":
                return objectives0017;
            case "0018":
                return objectives0018;
            case "0019":
                return objectives0019;
            case "0020":
                return objectives0020;
            case "0021":
                return objectives0021;
            case "0022":
                return objectives0022;
            case "0023":
                return objectives0023;
            case "0024":
                return objectives0024;
            case "0025":
                return objectives0025;
            case "0026":
                return objectives0026;
            case "0027":
                return objectives0027;
            case "0028":
                return objectives0028;
            case "0029":
                return objectives0029;
            case "0030":
                return objectives0030;
            case "0031":
                return objectives0031;
            case "0032":
                return objectives0032;

        }
        // Unknown levels fall back to level 0004's list (Protons, Neutrons and Deltas), which is
        // the same instance that "0004" returns.
        return objectives0004;
    }

    /// <summary>
    /// Returns the level's goal list instance, matched by index to the list SetObjectivesList gives
    /// for the same level. As with that method, any change a caller makes stays in the static
    /// field.
    /// </summary>
    public static List<int> SetObjectiveGoalsList(string level) {
        switch (level) {
            case "0001":
                return objectiveGoals0001;
            case "0002":
                return objectiveGoals0002;
            case "0003":
                return objectiveGoals0003;
            case "0004":
                return objectiveGoals0004;
            case "0005":
                return objectiveGoals0005;
            case "0006":
                return objectiveGoals0006;
            case "0007":
                return objectiveGoals0007;
            case "0008":
                return objectiveGoals0008;
            case "0009":
                return objectiveGoals0009;
            case "0010":
                return objectiveGoals0010;
            case "0011":
                return objectiveGoals0011;
            case "0012":
                return objectiveGoals0012;
            case "0013":
                return objectiveGoals0013;
            case "0014":
                return objectiveGoals0014;
            case "0015":
                return objectiveGoals0015;
            case "0016":
                return objectiveGoals0016;
            case "0017":
                return objectiveGoals0017;
            case "0018":
                return objectiveGoals0018;
            case "0019":
                return objectiveGoals0019;
            case "0020":
                return objectiveGoals0020;
            case "0021":
                return objectiveGoals0021;
            case "0022":
                return objectiveGoals0022;
            case "0023":
                return objectiveGoals0023;
            case "0024":
                return objectiveGoals0024;
            case "0025":
                return objectiveGoals0025;
            case "0026":
                return objectiveGoals0026;
            case "0027":
                return objectiveGoals0027;
            case "0028":
                return objectiveGoals0028;
            case "0029":
                return objectiveGoals0029;
            case "0030":
                return objectiveGoals0030;
            case "0031":
                return objectiveGoals0031;
            case "0032":
                return objectiveGoals0032;

        }
        // Falls back to level 0004's goals of 5, 3 and 1, which pair with the fallback objectives
        // of Protons, Neutrons and Deltas. SetMoveLimit's fallback is 1, not level 0004's 26.
        return objectiveGoals0004;
    }
}
