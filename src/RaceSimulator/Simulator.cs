/*
 * Estimates race finish times by stepping a MathAnimalEngine in fixed 0.033 s ticks along a track
 * with obstacles and a boost point, and searches for engine parameter scales that hit target
 * times. SimulationBatch keeps one RaceSimulatorData and swaps its EngineParameters before each
 * run of Simulator.GetTimeOnFinish. Simulate first brackets the scale range with FindBound for the
 * slowest and fastest targets. It then bisects inside that range once per target and writes the
 * results to a tab-separated text file.
 */
using System.Collections.Generic;
using System;
using System.IO;

using UnityEngine;

namespace RaceSimulator
{
    /// <summary>
    /// A point where the animal is slowed. Location is a fraction of TrackLength, and each penalty
    /// multiplies the current speed; BoostPenalty is used while boost is active.
    /// </summary>
    public class Obstacle
    {
        public Obstacle(float location, float penalty, float boostPenalty)
        {
            this.Location = location;
            this.Penalty = penalty;
            this.BoostPenalty = boostPenalty;
        }

        public float Location { get; set; }
        public float Penalty { get; set; }
        public float BoostPenalty { get; set; }
    }

    public class RaceSimulatorData
    {
        public RaceSimulatorData()
        {
            this.EngineParameters = new EngineParameters();
            this.Obstacles = new List<Obstacle>();
        }

        public float TrackLength { get; set; }

        public List<Obstacle> Obstacles { get; set; }

        public float BoostLocation { get; set; }

        public EngineParameters EngineParameters;

        public float RubberStartSpeed { get; set; }
        public float RubberEndSpeed { get; set; }
        public float RubberDistance { get; set; }
        public float TimeLimit { get; set; }
    }

    public class SimulationBatch
    {
        public enum Error
        {
            Success = 0,
            CannotFindBounds
        }

        public List<SimulationResult> Results { get { return m_results; } }

        public SimulationBatch(
            EngineParameters dna,
            EngineParameters limitMin,
            EngineParameters limitMax,
            List<Obstacle> obstacles,

            float boostLocation,

            float rubberStartSpeed,
            float rubberEndSpeed,
            float rubberDistance,

            float worstTime,
            float timeDecrement,
            int numberOfDecrements,

            float trackLength
            )
        {
            m_dna = dna;
            m_limitMin = limitMin;
            m_limitMax = limitMax;
            m_obstacles = obstacles;
            m_boostLocation = boostLocation;
            m_rubberStartSpeed = rubberStartSpeed;
            m_rubberEndSpeed = rubberEndSpeed;
            m_rubberDistance = rubberDistance;

            m_worstTime = worstTime;
            m_timeDecrement = timeDecrement;
            m_numberOfDecrements = numberOfDecrements;
            m_trackLength = trackLength;

            // Shared by every run of this batch; only EngineParameters is replaced between runs.
            // TimeLimit is ten times the slowest target, so with worstTime 30 a run is abandoned
            // after 300 s.
            m_raceSimData = new RaceSimulatorData() 
                {
                    TrackLength = m_trackLength,
                    Obstacles = m_obstacles, 
                    BoostLocation = m_boostLocation,
                    RubberStartSpeed = m_rubberStartSpeed, 
                    RubberEndSpeed = m_rubberEndSpeed, 
                    RubberDistance = m_rubberDistance,
                    TimeLimit = m_worstTime * 10.0f
                };
        }

        public Error Simulate()
        {
            // Targets start at worstTime and drop by timeDecrement each pass; with 30, 2 and 5
            // decrements they are 30, 28, 26, 24 and 22.
            float desiredTime = m_worstTime;
            m_results = new List<SimulationResult>();

            float minScale;
            float maxScale;
            float time;

            // Only the second bound is kept here: the scale whose time is at or above the slowest
            // target becomes maxScale.
            if(!FindBound(desiredTime, out time, out maxScale)) { return Error.CannotFindBounds; }
            // For the fastest target (20 in the example) only the first bound is kept, so minScale
            // is the scale fast enough to finish in time. minScale is thus the fast end of the
            // range and maxScale the slow end.
            if(!FindBound(desiredTime - m_numberOfDecrements * m_timeDecrement, out minScale, out time)) { return Error.CannotFindBounds; }
            
            for (int i = 0; i < m_numberOfDecrements; ++i)
            {
                SimulationResult result = FindSimulationParameters(desiredTime, minScale, maxScale);
                if (result != null)
                {
                    m_results.Add(result);

                    Debug.Log(string.Format("t = {0}, a = {1}, v = {2}", result.Time.ToString("0.0"), result.EngineParameters.AParam, result.EngineParameters.VParam));

                    MathAnimalEngine engine = new MathAnimalEngine(result.EngineParameters);
                    // Flags a result whose top speed is below the speed the rubber start ends at.
                    if (engine.GetMaxSpeed() < m_rubberEndSpeed)
                    {
                        result.Comment += "Predkosc koncowa gumy jest wieksza od predkosci maksymalnej zwierzaka";
                    }
                }
                desiredTime -= m_timeDecrement;
            }

            SaveSimulationResults(m_results);

            return Error.Success;
        }

        void SaveSimulationResults(List<SimulationResult> results)
        {
            // Every column is left-padded to 9 characters and tab-separated so the rows line up
            // under this header.
            string file = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\n", "T".PadLeft(9), "A".PadLeft(9), "V".PadLeft(9), "BT".PadLeft(9), "BA".PadLeft(9), "BV".PadLeft(9), "Comment".PadLeft(9));
            foreach (var result in results)
            {
                file += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\n",
                    result.Time.ToString("0.0000").PadLeft(9),
                    result.EngineParameters.AParam.ToString("0.0000").PadLeft(9),
                    result.EngineParameters.VParam.ToString("0.0000").PadLeft(9),
                    result.EngineParameters.BoostTime.ToString("0.0000").PadLeft(9),
                    result.EngineParameters.BoostAccBonus.ToString("0.0000").PadLeft(9),
                    result.EngineParameters.BoostSpeedBonus.ToString("0.0000").PadLeft(9), result.Comment);
            }

            File.WriteAllText("./RzygiBalansa.txt", file);
        }

        /// <summary>
        /// Bisects between the two scales until the time is within 0.01 s of the target or 20 tries
        /// are used. A time above the target moves maxScale to the tried scale and a time below
        /// moves minScale, so the target stays between the ends. The result holds the last tried
        /// parameters and time even if the tries ran out.
        /// </summary>
        SimulationResult FindSimulationParameters(float desiredTime, float minScale, float maxScale)
        {
            float result = 0.0f;
            int limit = 20;

            while (Mathf.Abs(result - desiredTime) > 0.01f && limit > 0)
            {
                float scale = (minScale + maxScale) / 2.0f;

                m_raceSimData.EngineParameters = ScaleEngineParameters(m_dna, scale);

                // The return value is ignored; a run stopped at TimeLimit reports the time
                // reached, which is above the target and moves maxScale.
                Simulator.GetTimeOnFinish(m_raceSimData, ref result);

                if (result > desiredTime)
                {
                    maxScale = scale;
                }
                else if (result < desiredTime)
                {
                    minScale = scale;
                }

                limit--;
            }

            return new SimulationResult { EngineParameters = m_raceSimData.EngineParameters, Time = result };
        }

        private static readonly int FindBoundsStepLimit = 10; 

        /// <summary>
        /// Brackets the target, using 0 as "not found yet". From scale 1 it doubles until a run
        /// finishes at or under the target (dnaScaleMin), then from 0.5 halves until a run takes at
        /// least the target (dnaScaleMax). Example with target 30: 35 s at scale 1 and 28 s at 2
        /// give min 2, then 60 s at 0.5 gives max 0.5. A failed run or too many steps returns
        /// false.
        /// </summary>
        bool FindBound(float desiredTime, out float dnaScaleMin, out float dnaScaleMax)
        {
            dnaScaleMin = 0.0f;
            dnaScaleMax = 0.0f;

            float scale = 1.0f;
            int step = 0;
            while (dnaScaleMin == 0.0f || dnaScaleMax == 0.0f)
            {
                m_raceSimData.EngineParameters = ScaleEngineParameters(m_dna, scale);
                float timeResult = 0.0f;
                if (!Simulator.GetTimeOnFinish(m_raceSimData, ref timeResult))
                {
                    return false;
                }

                if (dnaScaleMin == 0.0f)
                {
                    if (timeResult <= desiredTime)
                    {
                        dnaScaleMin = scale;
                        scale = 0.5f;
                    }
                    else
                    {
                        scale *= 2.0f;
                    }
                }
                else if (dnaScaleMax == 0.0f)
                {
                    if (timeResult >= desiredTime)
                    {
                        dnaScaleMax = scale;
                    }
                    else
                    {
                        scale /= 2.0f;
                    }
                }

                ++step;
                // Runs in both phases share this count, so the eleventh run fails even if it would
                // have set the last bound.
                if (step > FindBoundsStepLimit)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Multiplies each of the five fields by the same scale and clamps it to the per-field
        /// limits; AParam 4 at scale 2 with limits 1 to 6 becomes 6. Each call builds a new object,
        /// so stored results keep their own instance.
        /// </summary>
        EngineParameters ScaleEngineParameters(EngineParameters source, float scalarScale)
        {
            return new EngineParameters(1f)
            {
                AParam = Mathf.Clamp(source.AParam * scalarScale, m_limitMin.AParam, m_limitMax.AParam),
                VParam = Mathf.Clamp(source.VParam * scalarScale, m_limitMin.VParam, m_limitMax.VParam),
                BoostTime = Mathf.Clamp(source.BoostTime * scalarScale, m_limitMin.BoostTime, m_limitMax.BoostTime),
                BoostAccBonus = Mathf.Clamp(source.BoostAccBonus * scalarScale, m_limitMin.BoostAccBonus, m_limitMax.BoostAccBonus),
                BoostSpeedBonus = Mathf.Clamp(source.BoostSpeedBonus * scalarScale, m_limitMin.BoostSpeedBonus, m_limitMax.BoostSpeedBonus),
            };
        }

        EngineParameters m_dna;
        EngineParameters m_limitMin;
        EngineParameters m_limitMax;

        List<Obstacle> m_obstacles = null;

        float m_boostLocation;

        float m_rubberStartSpeed;
        float m_rubberEndSpeed;
        float m_rubberDistance;

        float m_worstTime;
        float m_timeDecrement;
        int m_numberOfDecrements;

        float m_trackLength;

        RaceSimulatorData m_raceSimData;

        List<SimulationResult> m_results;
    }

    public class Simulator
    {
        /// <summary>
        /// Length of one tick in seconds; every finish time is a whole multiple of it.
        /// </summary>
        private static readonly float FixedTimestep = 0.033f;
        /// <summary>
        /// Runs start this far behind the line, so the distance covered is the track length plus 2.
        /// </summary>
        private static readonly float RubberPullDistance = 2.0f;

        public static readonly float DefaultTrackLength = 190.0f;
        public static readonly float DefaultNormalizedBoostLocation = 0.39f;

        /// <summary>
        /// Time for a run with no obstacles, the level 0 start bonus from global settings and boost
        /// from the given fraction of the track; with the defaults boost begins at 74.1 of 190.
        /// </summary>
        public static float GetTimeOnFinishAllPerfect(float trackLength, EngineParameters engineParameters, float normalizedBoostLocation)
        {
            MathAnimalEngine engine = new MathAnimalEngine(engineParameters);
            GlobalSettingsData.StartRaceBonus startRaceBonus = GlobalSettings.Instance.GetStartRaceBonus(0);
            engine.StartWithBonus(startRaceBonus.StartSpeed, startRaceBonus.EndSpeed, startRaceBonus.Distance, RubberPullDistance);

            float location = -RubberPullDistance;
            float time = 0.0f;

            while (location < trackLength)
            {
                time += FixedTimestep;

                if (location >= normalizedBoostLocation * trackLength)
                {
                    engine.UseBoost();
                }

                engine.UpdateEngine(FixedTimestep);
                location += engine.GetCurrentSpeed(false) * FixedTimestep;
            }

            return time;
        }

        /// <summary>
        /// Steps the engine until location reaches TrackLength and returns true, or returns false
        /// once time passes TimeLimit, leaving time at the value reached. When samples is given,
        /// one sample is taken per tick before the engine moves.
        /// </summary>
        public static bool GetTimeOnFinish(RaceSimulatorData data, ref float time, List<SimulationTimeSample> samples = null)
        {
            int obstacleIndex = 0;
            Obstacle currentObstacle = null;
            if (data.Obstacles.Count > 0)
            {
                currentObstacle = data.Obstacles[obstacleIndex];
            }

            MathAnimalEngine engine = new MathAnimalEngine(data.EngineParameters);
            engine.StartWithBonus(data.RubberStartSpeed, data.RubberEndSpeed, data.RubberDistance, RubberPullDistance);

            float location = -RubberPullDistance;
            time = 0.0f;

            while (location < data.TrackLength)
            {
                if (samples != null)
                {
                    samples.Add(new SimulationTimeSample(time, engine.GetCurrentSpeed(false), location, engine.CurvePosition, engine.IsBoostActive, 0));
                }

                // Only the next obstacle in list order is checked, so Obstacles must be sorted by
                // Location; one listed out of order is hit only after those before it.
                if (currentObstacle != null && location > currentObstacle.Location * data.TrackLength)
                {
                    float speed = engine.GetCurrentSpeed(true);

                    float penalty = engine.IsBoostActive ? currentObstacle.BoostPenalty : currentObstacle.Penalty;
                    // With speed 10 and penalty 0.5 the new target is 5, eased in with the 0.3
                    // argument. The boost is then stopped, yet UseBoost below is still called on
                    // this tick when past the boost point.
                    engine.SetCurrentSpeedSmoothly(speed * penalty, 0.3f);

                    ++obstacleIndex;

                    currentObstacle = (obstacleIndex < data.Obstacles.Count) ? data.Obstacles[obstacleIndex] : null;

                    engine.StopBoost();
                }

                if (location >= data.BoostLocation * data.TrackLength)
                {
                    engine.UseBoost();
                }

                engine.UpdateEngine(FixedTimestep);
                location += engine.GetCurrentSpeed(false) * FixedTimestep;
                time += FixedTimestep;

                if (time > data.TimeLimit) { return false; }
            }

            return true;            
        }
    }
}
