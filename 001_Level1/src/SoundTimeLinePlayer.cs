/*
 csv存储

direction	命名规则：上一条 end animation 	下一条 animation  方便最后检查末尾
role	角色名
delay	未指定播放后延时
file	音效文件
animation	当前播放的动画
endanimation	结束动作
soundeffects	角色附带的音效
 
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Exposes one shared player through Instance; when none exists yet, the getter creates a new
/// GameObject and adds this component, and AddComponent runs Awake, which stores the new component
/// in m_instance and renames the object so later calls return it.
/// </summary>
public class SoundTimeLinePlayer : MonoBehaviour{

    private static SoundTimeLinePlayer m_instance;
    
    public static SoundTimeLinePlayer Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject();
                return go.AddComponent<SoundTimeLinePlayer>();
            }
            else
            {
                return m_instance;
            }
        }
    }

    void Awake()
    {
        m_instance = this;
        name = "[SoundTimeLinePlayer]";
    }
    List<TimeLineScheduler> _schedulers = new List<TimeLineScheduler>();

    /// <summary>
    /// 将表转化为可用数据结构
    /// </summary>
    public TimeLineData[] ReadVoiceData(string csvString)
    {
        var csvFile = CSV.Decode(csvString);
        var result = new TimeLineData[csvFile.Count - 1];
        for (int lineIndex = 1; lineIndex < csvFile.Count; lineIndex++)
        {
            var line = csvFile[lineIndex];
            var data = new TimeLineData();
            
            data.direction = line[0];
            data.role = line[1];
            // An empty delay cell leaves delay at its default of 0; parsing uses the invariant
            // culture so "1.5" reads the same on any device locale.
            if (line[2] != "") {
                data.delay = float.Parse(line[2], CultureInfo.InvariantCulture);
            }
            
            data.filePath = line[3];
            data.text = line[4];
            data.animation = line[5];
            data.endAnimation = line[6];
            data.interaction = line[7];
            data.soundEffects = DecodeSoundEffect(line[8]);
            result[lineIndex - 1] = data;
        }
        return result;
    }

    /// <summary>
    /// Splits the cell on ';' into effects and each effect on ',' into delay and path, so
    /// "0.5,a;1.2,b" gives two effects (0.5 s, a) and (1.2 s, b); an empty cell yields an empty
    /// list, never null.
    /// </summary>
    List<SoundEffect> DecodeSoundEffect(string soundeffect){        
        var result = new List<SoundEffect>();
        if (soundeffect != "") {
            string[] splits = soundeffect.Split(';');
            foreach (var split in splits) {
                var e = new SoundEffect();
                var subSplit = split.Split(',');
                e.delay = float.Parse (subSplit [0], CultureInfo.InvariantCulture);
                e.path = subSplit [1];
                result.Add (e);
            }
        }
        return result;
    }

	[Serializable]
	public class TimeLineData
	{
		public string direction;
        public string role;
        public float delay;
        public string filePath;
        public string text;
        public string animation;
        public string endAnimation;
        public string interaction;
        public List<SoundEffect> soundEffects;
		
	}

    public class SoundEffect
    {
        public float delay;
        public string path;
    }

    public class TimeLineScheduler
    {
        protected TimeLineData[] datas;
        protected float timeTick;
        bool _isSkip;

        private Queue<TimeLineData> _timeLineQueue = new Queue<TimeLineData>();

        /// <summary>
        /// Queues the rows in array order, so they come out in the same order as in the CSV.
        /// </summary>
        public TimeLineScheduler(TimeLineData[] datas)
        {
            foreach (var data in datas)
            {
                _timeLineQueue.Enqueue(data);
            }
        }
    }
}
