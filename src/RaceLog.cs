/*
 * Accumulates a text race log. Each setter replaces the engine or start parameters, and each
 * SetRaceLog call appends one race row. Log joins these under a column header, and SaveToFile
 * writes the result out, replacing any existing file.
 */
using System.IO;
using UnityEngine;

public class RaceLog {
    private string m_engineParamsLog = string.Empty;
    private string m_startParamsLog = string.Empty;
    private string m_raceLogHeader = string.Empty;
    private string m_raceLog = string.Empty;

    public string Log {
        get {
            // The header is built once, on the first read; Reset leaves it in place because its
            // content never varies.
            if (m_raceLogHeader == string.Empty) {
                m_raceLogHeader += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\n", "time".PadLeft(9), "curve".PadLeft(9), "speed".PadLeft(9), "distance".PadLeft(9), "boost".PadLeft(9), "obstacle".PadLeft(9));
            }

            return m_engineParamsLog + "\n" + m_startParamsLog + "\n" + m_raceLogHeader + "\n" + m_raceLog;
        }
    }

    public void Reset() {
        m_engineParamsLog = string.Empty;
        m_startParamsLog = string.Empty;
        m_raceLog = string.Empty;
    }

    public void SetEngineParameters(EngineParameters engineParamteres) {
        m_engineParamsLog = string.Format("a_param={0}\nv_param={1}\nboost_time={2}\nboost_a_bonus={3}\nboost_v_bonus={4}\n",
            engineParamteres.AParam,
            engineParamteres.VParam,
            engineParamteres.BoostTime,
            engineParamteres.BoostAccBonus,
            engineParamteres.BoostSpeedBonus);
    }

    public void SetStartParameters(float startSpeed, float endSpeed, float startDistance) {
        m_startParamsLog = string.Format("start_speed={0}\nend_speed={1}\nstart_distance={2}\n", startSpeed, endSpeed, startDistance);
    }

    public void SetRaceLog(float time, float curve, float speed, float distance, bool isUsingBoost, int obstacle) {
        // Each value is padded on the left to 9 characters and separated by tabs; time 1.5 becomes
        // "   1.5000". ToString uses the current culture for the decimal separator.
        m_raceLog += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\n"
            , time.ToString("0.0000").PadLeft(9),
            curve.ToString("0.0000").PadLeft(9),
            speed.ToString("0.0000").PadLeft(9),
            distance.ToString("0.0000").PadLeft(9),
            (isUsingBoost ? 1 : 0).ToString().PadLeft(9),
            (obstacle != -1 ? obstacle.ToString() : string.Empty).PadLeft(9)
            );
    }

    public void SaveToFile(string filename) {
        File.WriteAllText(filename, Log);
    }
}
