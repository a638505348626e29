namespace PlayerManagement
{
    /// <summary>
    /// What the game knows of a seated player: its seat (user id), the device it plays with and
    /// the skin its character wears.
    /// </summary>
    public class PlayerInformation
    {
        private int userId;
        private int deviceId;
        private int skinId;

        public PlayerInformation(int userId, int deviceId, int skinId)
        {
            this.userId = userId;
            this.deviceId = deviceId;
            this.skinId = skinId;
        }

        public int UserId
        {
            get { return userId; }
        }

        public int DeviceId
        {
            get { return deviceId; }
        }

        public int SkinId
        {
            get { return skinId; }
        }
    }
}
