// Plain stand-in for ScoreFlash (narayana games): IScoreFlash, one named flash that messages are pushed to.
using UnityEngine;

public interface IScoreFlash
{
    void PushLocal(object message);

    void PushLocal(object message, Color color);
}
