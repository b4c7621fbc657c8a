/// <summary>
/// Lists character bone names for effects and maps a name to its position in BoneNames.
/// </summary>
public class FXProtocol
{
    public static string[] CharacterBones
    {
        // Returns the array field itself, so callers share the same array instance.
        get { return BoneName.BoneNames; }
    }
    public static int FindBoneIndex(string boneName)
    {
        // A name that is not found returns 0, the same index as ROOT.
        int boneIndex = 0;
        for (int i = 0; i < BoneName.BoneNames.Length; i++)
        {
            // Linear search where the first match wins, e.g. "Bip01_Spine" gives 2.
            if (BoneName.BoneNames[i] == boneName)
            {
                boneIndex = i;
                break;
            }
        }
        return boneIndex;
    }

    public static class BoneName
    {
        /// <summary>
        /// Indices follow the order of this array, not the order the constants are declared below:
        /// there are 17 entries, Chest is 13 and FootSteps is 16. The array is public and writable,
        /// so FindBoneIndex and CharacterBones both see any change to it.
        /// </summary>
        public static string[] BoneNames = new string[]{
             ROOT,
             Head,
             Body,
             RightClavicle,
             LeftClavicle,
             RightForearm,
             LeftForearm,
             RightHand,
             LeftHand,
             DUMMY_HEAD,
             DUMMY_R_HAND,
             DUMMY_L_HAND,
             DUMMY_WING,
             Chest,
             LeftWeapon,
             RightWeapon,
             FootSteps,

         };
        public const string ROOT = "";
        public const string Head = "Bip01_Head";
        public const string Body = "Bip01_Spine";
        public const string Chest = "Bip01_Spine1";
        public const string RightClavicle = "Bip01_R_Clavicle";
        public const string LeftClavicle = "Bip01_L_Clavicle";
        public const string RightForearm = "Bip01_R_Forearm";
        public const string LeftForearm = "Bip01_L_Forearm";
        public const string RightHand = "Bip01_R_Hand";
        public const string LeftHand = "Bip01_L_Hand";
        public const string DUMMY_HEAD = "Head_tx";
        public const string DUMMY_R_HAND = "R_Hand_At01";
        public const string DUMMY_L_HAND = "L_Hand_At01";
        public const string DUMMY_WING = "Spine1_At01";
        //左右手武器
        public const string LeftWeapon = "L_Hand_Weapon";
        public const string RightWeapon = "R_Hand_Weapon";
        //脚本位置
        public const string FootSteps = "Bip01_Footsteps";
    }
}
