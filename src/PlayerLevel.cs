/*
 * Stores a level's zone, node and best score as ObscuredInt and serializes them through
 * ISerializable as plain ints under the keys ZoneId, ZoneNodeId and BestScore.
 */
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class PlayerLevel : System.Runtime.Serialization.ISerializable
{
    public ObscuredInt ZoneId { get; set; }
    public ObscuredInt ZoneNodeId { get; set; }
    public ObscuredInt BestScore { get; set; }

    public PlayerLevel() { }

    public PlayerLevel(ObscuredInt ZoneId, ObscuredInt ZoneNodeId, ObscuredInt BestScore)
    {
        this.ZoneId = ZoneId;
        this.ZoneNodeId = ZoneNodeId;
        this.BestScore = BestScore;
    }

    // Deserialization constructor. 
    private PlayerLevel(SerializationInfo info, StreamingContext context)
    {
        // Key names and the int type must match those written in GetObjectData; each unboxed int
        // is cast back into an ObscuredInt.
        this.ZoneId = (ObscuredInt)(int)info.GetValue("ZoneId",
           typeof(int));
        this.ZoneNodeId = (ObscuredInt)(int)info.GetValue("ZoneNodeId",
           typeof(int));
        this.BestScore = (ObscuredInt)(int)info.GetValue("BestScore",
           typeof(int));
    }

    public void GetObjectData(SerializationInfo info,
      StreamingContext context)
    {
        // The int casts write decoded values rather than the ObscuredInt wrappers.
        info.AddValue("ZoneId", (int)this.ZoneId);
        info.AddValue("ZoneNodeId", (int)this.ZoneNodeId);
        info.AddValue("BestScore", (int)this.BestScore);
    }
}
