/*
 * Plays UI animation timelines, described in an XML text asset, on this object's child hierarchy.
 * ParseData reads the XML into a variable table and into timelines of key points. Each key point
 * holds elements that either set a property at once or start an AY_Tween tween. InitVars then
 * turns each parameter's expression text into a string value using the variables. Play picks a
 * timeline by name and resets the running state, and Update advances time each frame, fires key
 * points in order once their time has passed, and reports through onBegin, onUpdate and
 * onComplete. Calls are expected in the order ParseData, InitVars, Play.
 */
namespace SYVORIX.UIFrame
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using System.Xml;
    using System.Text.RegularExpressions;

    using UnityEngine.UI;
    using RalbeVex.Utils;

    /// <summary>
    /// Implements IAY_AnimClip through Play(string) and Stop(), so one of these components can be
    /// the target of another's AnimClip element.
    /// </summary>
    public class AY_ViewAnim : MonoBehaviour, IAY_AnimClip, IAY_ViewAnim
    {
        /// <summary>
        /// State of the one timeline being played. Play builds a fresh instance each time, and
        /// Update reads and advances it.
        /// </summary>
        public class RunningInfo
        {
            public float runningTime;
            public TimelineEntity timeline;
            /// <summary>
            /// completed is set only when runningTime reaches the timeline duration; Stop clears
            /// isPlaying but leaves completed false.
            /// </summary>
            public bool completed;
            public bool isPlaying;
            /// <summary>
            /// Index of the next key point Update checks; every key point before it has already
            /// fired.
            /// </summary>
            public int keyIndex;
            /// <summary>
            /// One flag per key point, sized by Play to the chosen timeline; this empty default is
            /// replaced there.
            /// </summary>
            public bool[] playedKeyPoints = new bool[] { };
        }

        //动画帧数据
        [Serializable]
        public class CurveEntity
        {
            /// <summary>
            /// Matched exactly against the text after @ in an easetype parameter, in GetAnimCurve.
            /// </summary>
            public string name;
            public AnimationCurve curve;
        };


        //时间轴
        [Serializable]
        public class TimelineEntity
        {
            public string name;
            /// <summary>
            /// Set by ParseData to the latest key point end, meaning time plus duration, over all
            /// key points.
            /// </summary>
            public float duration;
            /// <summary>
            /// Update fires these in array order and stops at the first whose time has not come, so
            /// they need to be in ascending time.
            /// </summary>
            public AnimKeyPoint[] keyPoints;
        };

        //关键点
        [Serializable]
        public class AnimKeyPoint
        {
            /// <summary>
            /// Parsed from the KeyPoint's time attribute, and 0 when that is missing or not a plain
            /// number.
            /// </summary>
            public float time;
            /// <summary>
            /// The largest plain-number time attribute among this point's elements, not their sum.
            /// </summary>
            public float duration;
            public AnimElement[] animElements;
        };

        [Serializable]
        public class AnimElement
        {        
            public string name;
            public string type;
            /// <summary>
            /// Resolved from the target attribute path by FindTransform. It stays null for Delay
            /// and Sound elements and when no child path matches.
            /// </summary>
            public GameObject target;
            /// <summary>
            /// Holds every XML attribute of the element except type and target, so name and time
            /// are included.
            /// </summary>
            public AnimParam[] animParams;
        };

        [Serializable]
        public class AnimParam
        {
            public string name;
            /// <summary>
            /// Raw attribute text. InitVars copies or evaluates it into value, and only value is
            /// read at play time.
            /// </summary>
            public string valueExp;
            public string value;
            /// <summary>
            /// TryParse sets its out value to zero on failure, so non-numeric text yields 0 here;
            /// AsInt and AsBool likewise yield 0 and false.
            /// </summary>
            public static float AsFloat(AnimParam param)
            {
                float v ;
                float.TryParse(param.value, out v);
                return v;
            }
            public static int AsInt(AnimParam param)
            {
                int v ;
                int.TryParse(param.value, out v);
                return v;
            }
            public static bool AsBool(AnimParam param)
            {
                bool v ;
                bool.TryParse(param.value, out v);
                return v;
            }
        };

        /// <summary>
        /// Matched exactly and case-sensitively against the type attribute. The first ten are tween
        /// types started by RunTweens; the rest are applied at once by ApplyProperties, where Delay
        /// matches no branch and only lengthens its key point through its time attribute.
        /// </summary>
        public class AnimType
        {
            public const string MOVE_TO = "MoveTo";
            public const string MOVE_FROM = "MoveFrom";
            public const string SCALE_TO = "ScaleTo";
            public const string SCALE_FROM = "ScaleFrom";
            public const string ROTATE_TO = "RotateTo";
            public const string ROTATE_FROM = "RotateFrom";
            public const string UGUI_FADE_TO = "UGUIFadeTo";
            public const string UGUI_FADE_FROM = "UGUIFadeFrom";
            public const string COLOR_TO = "ColorTo";
            public const string COLOR_FROM = "ColorFrom";
            public const string ACTIVE = "Active";
            public const string ALPHA = "Alpha";
            public const string POSITION = "Position";
            public const string SCALE = "Scale";
            public const string ROTATION = "Rotation";
            public const string COLOR = "Color";
            public const string PARTICLE = "Particle";
            public const string ANIM_CLIP = "AnimClip";
            public const string SOUND = "Sound";
            public const string DELAY = "Delay";
        }
        public enum VarType
        {
            Int, Float, String, Bool
        };
        public class VarEntity
        {
            public string name;
            /// <summary>
            /// Parsed by ConvertVarType; InitVars stores value as a string whatever this says.
            /// </summary>
            public VarType type;
            /// <summary>
            /// Filled by InitVars, either from a transform position lookup or copied from valueExp.
            /// </summary>
            public string value;
            public string valueExp;

            public float AsFloat
            {
                get
                {
                    float v;
                    float.TryParse(value, out v);
                    return v;
                }
            }
            public int AsInt
            {
                get
                {
                    int v;
                    int.TryParse(value, out v);
                    return v;
                }
            }
            public bool AsBool
            {
                get
                {
                    bool v;
                    bool.TryParse(value, out v);
                    return v;
                }
            }
        }

        [SerializeField]
        private TextAsset m_EffectAsset;
        [SerializeField]
        private CurveEntity[] m_Curves;

        [SerializeField]
        private TimelineEntity[] m_Timelines;

        [SerializeField]
        private bool m_staticValue = true;

        public OnEffectEvent onComplete
        {
            get { return _onComplete; }
        }

        public OnEffectEvent onBegin
        {
            get { return _onBegin; }
        }

        public OnEffectEvent onUpdate
        {
            get { return _onUpdate; }
        }

        public RunningInfo runningInfo { get { return _runningInfo; } }

        private XmlElement rootElem;

        /// <summary>
        /// Filled by ParseData with this object and all its descendants, inactive ones included.
        /// FindTransform searches only this array, so nothing can be resolved before ParseData
        /// runs.
        /// </summary>
        private Transform[] childrenTransform;
        private RunningInfo _runningInfo;
        private OnEffectEvent _onComplete = new OnEffectEvent();
        private OnEffectEvent _onBegin = new OnEffectEvent();
        private OnEffectEvent _onUpdate = new OnEffectEvent();
        /// <summary>
        /// Variables from the Vars section, keyed by name. ReplaceVars substitutes their values
        /// into expressions.
        /// </summary>
        private Dictionary<string, VarEntity> varDict = new Dictionary<string, VarEntity>();

        private ExpressionParser expParser = new ExpressionParser();

        /// <summary>
        /// Reads the effect asset into varDict and m_Timelines, replacing any timelines set in the
        /// inspector. With no asset it returns before touching either, so serialized timelines
        /// remain.
        /// </summary>
        public void ParseData()
        {
            if (m_EffectAsset == null)
            {
                return;
            }
            // Cached before the key points are parsed, because ParseKeyPoint resolves element
            // targets through FindTransform.
            childrenTransform = GetComponentsInChildren<Transform>(true);

            XmlDocument xmldoc = new XmlDocument();
            // With a null resolver the document loads no external resources such as DTDs.
            xmldoc.XmlResolver = null;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;

            xmldoc.LoadXml(m_EffectAsset.text);
            rootElem = xmldoc.DocumentElement;

            //解析变量
            varDict.Clear();
            XmlElement varElem = rootElem.SelectSingleNode("Vars") as XmlElement;
            if (varElem != null)
            {
                XmlNodeList varNodeList = varElem.SelectNodes("Var");
                for (int i = 0; i < varNodeList.Count; i++)
                {
                    VarEntity var = new VarEntity();
                    XmlElement elem = varNodeList[i] as XmlElement;
                    var.name = elem.GetAttribute("name");
                    var.type = ConvertVarType(elem.GetAttribute("type"));
                    var.valueExp = elem.GetAttribute("value");
                    // A repeated variable name keeps its last definition.
                    if (varDict.ContainsKey(var.name))
                    {
                        varDict[var.name] = var;
                    }
                    else
                    {
                        varDict.Add(var.name, var);
                    }
                }
            }

            //解析时间帧
            XmlNodeList timelineNodeList = rootElem.SelectNodes("Timeline");
            List<TimelineEntity> tlEntityList = new List<TimelineEntity>();
            for (int i = 0; i < timelineNodeList.Count; i++)
            {
                TimelineEntity tlEntity = new TimelineEntity();
                XmlElement elem = timelineNodeList[i] as XmlElement;
                XmlNodeList keyPointNodeList = timelineNodeList[i].SelectNodes("KeyPoint");
                List<AnimKeyPoint> keyPointEntityList = new List<AnimKeyPoint>();
                // Worked example: a point at 0 with a 0.5 tween and a point at 1 with a 0.3 tween
                // end at 0.5 and 1.3, so the timeline lasts 1.3.
                float duration = 0;
                for (int j = 0; j < keyPointNodeList.Count; j++)
                {
                    AnimKeyPoint keyPointEntity = new AnimKeyPoint();
                    XmlElement keyElem = keyPointNodeList[j] as XmlElement;

                    ParseKeyPoint(keyElem, keyPointEntity);
                    
                    keyPointEntityList.Add(keyPointEntity);
                    duration = Mathf.Max(duration, keyPointEntity.time + keyPointEntity.duration);
                }
                tlEntity.duration = duration;
                tlEntity.name = elem.GetAttribute("name");
                tlEntity.keyPoints = keyPointEntityList.ToArray();
                tlEntityList.Add(tlEntity);
            }

            // Timelines with no key points are kept here; Play refuses to start them.
            m_Timelines = tlEntityList.ToArray();   //  时间轴赋值
        }

        /// <summary>
        /// Converts the Element children of one KeyPoint into AnimElements, then sets the point's
        /// duration and time.
        /// </summary>
        private void ParseKeyPoint(XmlElement keyElem, AnimKeyPoint animKeyPoint)
        {
            List<AnimElement> elemList = new List<AnimElement>();
            XmlNodeList elemNodeList = keyElem.SelectNodes("Element");

            float duration = 0;
            for (int k = 0; k < elemNodeList.Count; k++)
            {
                XmlElement animElem = elemNodeList[k] as XmlElement;
                AnimElement animElemEntity = new AnimElement();
                XmlAttributeCollection attributes = animElem.Attributes;
                List<AnimParam> animParamList = new List<AnimParam>();
                for (int y = 0; y < attributes.Count; y++)
                {
                    // type and target are consumed here, so they never reach the parameter list.
                    if (attributes[y].Name != "type" && attributes[y].Name != "target")
                    {
                        AnimParam param = new AnimParam();
                        param.name = attributes[y].Name;
                        param.valueExp = attributes[y].Value;
                        animParamList.Add(param);
                    }
                }
                animElemEntity.animParams = animParamList.ToArray();
                animElemEntity.name = animElem.GetAttribute("name");
                animElemEntity.type = animElem.GetAttribute("type");

                //碰到Tween动画的话
                if (animElem.HasAttribute("time"))
                {
                    // Only a plain number counts. An expression such as {@t} fails TryParse, reads
                    // as 0, and does not lengthen the key point.
                    float time;
                    float.TryParse(animElem.GetAttribute("time"), out time);
                    duration = Mathf.Max(duration, time);
                }
                //查找绑定的GameObject
                if (animElem.GetAttribute("type") != AnimType.DELAY && animElem.GetAttribute("type") != AnimType.SOUND)
                {
                    // Delay and Sound need no target, so no lookup or error is made for them.
                    Transform trans = FindTransform(animElem.GetAttribute("target"));
                    if (trans != null)
                    {
                        animElemEntity.target = trans.gameObject;
                    }
                    else
                    {
                        Debug.LogError("No found GameObject:" + animElem.GetAttribute("target"));
                    }
                }

                elemList.Add(animElemEntity);

            }
            animKeyPoint.animElements = elemList.ToArray();
            animKeyPoint.duration = duration;
            // The key point's own time attribute is read raw, not evaluated as an expression.
            float.TryParse(keyElem.GetAttribute("time"),out animKeyPoint.time);
        }

        /// <summary>
        /// Must run after ParseData and before Play, because ApplyProperties and RunTweens read
        /// only value, never valueExp. It can run again to refresh values.
        /// </summary>
        public void InitVars()
        {
            foreach(string varName in varDict.Keys)
            {
                VarEntity varEntity = varDict[varName];  
                string valueExp = varEntity.valueExp;
                //计算@里面的初始值
                if (!string.IsNullOrEmpty(valueExp) && valueExp.Substring(0, 1) == "@")
                {
                    valueExp = valueExp.Substring(1, valueExp.Length - 1);
                    // The separator chars are '-' and '>', empties removed. Example:
                    // @Panel/Title->posX gives ["Panel/Title", "posX"], and the value becomes that
                    // child's local x as text.
                    var strArr = valueExp.Split(new char[]{ '-', '>' }, StringSplitOptions.RemoveEmptyEntries);
                    var trans = FindTransform(strArr [0]);
                    if (strArr [1] == "posX")
                    {
                        // The position is sampled when InitVars runs, so later moves of that
                        // transform are not picked up until InitVars runs again.
                        varEntity.value = trans.localPosition.x.ToString();
                    }
                    else if (strArr [1] == "posY")
                    {
                        varEntity.value = trans.localPosition.y.ToString();
                    }
                }
                else
                {
                    // Plain text and {expression} forms are copied unchanged; variable expressions
                    // are not evaluated.
                    varEntity.value = valueExp;
                }
            }
     
            //替换关键点中的参数
            foreach (TimelineEntity tlEntity in m_Timelines)
            {
                foreach (AnimKeyPoint keyPoint in tlEntity.keyPoints)
                {
                    foreach(AnimElement animElem in keyPoint.animElements)
                    {
                        foreach (AnimParam param in animElem.animParams)
                        {
                            if (animElem.type != AnimType.ACTIVE)
                            {
                                // The name check ignores case, so X and x are both evaluated.
                                // Example: valueExp {@offset+10} with offset "5" becomes "5+10"
                                // before it goes to expParser, and the float result is stored as
                                // text.
                                string paramName = param.name.ToLower();
                                if (paramName == "time" || paramName == "x" || paramName == "y" || paramName == "z" || 
                                paramName == "alpha" || paramName == "value" || paramName == "r" || paramName == "g" || paramName == "b" || paramName == "a")
                                {
                                    param.value = EvalExpression(param.valueExp).ToString();
                                }
                                else
                                {
                                    // Other parameters such as easetype, action or name keep their
                                    // raw text.
                                    param.value = param.valueExp;
                                }
                            }
                            else
                            {   //类型为Active值为字符串
                                // Active keeps raw text so its value parses as a bool in
                                // ApplyProperties.
                                param.value = param.valueExp;
                            }
                        }
                    }
                }
            }
        }
   
    
        /// <summary>
        /// Matches an AY_Tween.EaseType name, ignoring case. A name that matches nothing yields the
        /// enum value -1.
        /// </summary>
        private AY_Tween.EaseType ConvertEasyType(string name)
        {
            string[] names = Enum.GetNames(typeof(AY_Tween.EaseType));
            int index = -1;
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i].ToLower() == name.ToLower())
                {
                    index = i;
                    break;
                }
            }
            return (AY_Tween.EaseType)index;
        }

        /// <summary>
        /// Returns null when no curve has that name.
        /// </summary>
        private AnimationCurve GetAnimCurve(string name)
        {
            AnimationCurve curve = null;
            for (int i = 0; i < m_Curves.Length; i++)
            {
                if (m_Curves[i].name == name)
                {
                    curve = m_Curves[i].curve;
                    break;
                }
            }
            return curve;
        }

        private string ReplaceVars(string str)
        {
            // The lookbehind matches the word characters right after an @ without including the @.
            Regex r = new Regex(@"(?<=(@))\w*", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            string result = str;
            while(result.Contains("@")){
                // Takes the first @name in the current text; replacing it removes that reference
                // before the next pass.
                string varName = r.Match(result).Value;
                Regex reg = new Regex(@"@" + varName);
                if (varDict.ContainsKey(varName))
                {
                    result = reg.Replace(result, varDict[varName].value);
                }
                else
                {
                    result = reg.Replace(result, "0");
                }
            }
            return result;
        }

        /// <summary>
        /// Returns 0 for null or empty text. Otherwise it strips one pair of outer braces,
        /// substitutes variables, and evaluates the rest.
        /// </summary>
        private float EvalExpression(string expStr)
        {
            float result = 0;

            if (string.IsNullOrEmpty(expStr)) { return result; }

            // Only one enclosing pair is removed: {1+2} becomes 1+2.
            if (expStr.Substring(0, 1) == "{" && expStr.Substring(expStr.Length - 1, 1) == "}")
            {
                expStr = expStr.Substring(1, expStr.Length - 2);
            }
            if (expStr.Contains("@"))
            {
                expStr = ReplaceVars(expStr);
            }

            //表达式
            Regex regMatch = new Regex(@"");
            if (regMatch.IsMatch(expStr))
            {
                // The Value from expParser is cast to float and returned.
                Expression expResult = expParser.EvaluateExpression(expStr);
                result = (float)expResult.Value;
            }
            else
            {
                float.TryParse(expStr, out result);
            }
            return result;
        }

        /// <summary>
        /// Builds a slash path from the given transform up to, but excluding, this component's
        /// transform. Example: Root/Panel/Title seen from Root gives "Panel/Title", while Root
        /// itself gives "Root".
        /// </summary>
        private string RetrievePath(Transform trans)
        {
            Transform node = trans;
            string path = node.name;
            while (node.parent != null && node != transform)
            {
                node = node.parent;
                if (node != transform)
                {
                    path = node.name + "/" + path;
                }
            }
            return path;
        }

        /// <summary>
        /// Returns the first entry of childrenTransform whose relative path equals the given text,
        /// or null when none does. Where two siblings share a name, the first found wins.
        /// </summary>
        private Transform FindTransform(string path)
        {
            Transform trans = null;
            foreach (Transform child in childrenTransform)
            {
                if (RetrievePath(child) == path)
                {
                    trans = child;
                    break;
                }
            }
            return trans;
        }

        /// <summary>
        /// Builds the tween argument table from the element's parameters and starts the tween
        /// matching its type on the target.
        /// </summary>
        private void RunTweens(AnimElement animElem)
        {
            Hashtable hashParms = new Hashtable();
            foreach (AnimParam param in animElem.animParams)
            {
                // The key is matched exactly in lower case; easetype @name selects a curve from
                // m_Curves, and any other text is taken as an EaseType name.
                if (param.name == "easetype"){
                    if (param.value.StartsWith("@"))
                    {
                        hashParms[param.name] = GetAnimCurve(param.value.Substring(1, param.value.Length - 1));
                    }
                    else
                    {
                        hashParms[param.name] = ConvertEasyType(param.value);
                    }
                }
                else
                {
                    // Every other parameter, name included, is stored as a float, so non-numeric
                    // text becomes 0.
                    hashParms[param.name] = AnimParam.AsFloat(param);
                }
            }
            if (animElem.type.StartsWith("Move"))
            {
                // MoveTo and MoveFrom both start with "Move", so both tween local positions.
                hashParms["islocal"] = true;
            }
            if (animElem.type == AnimType.MOVE_TO)
            {
                AY_Tween.MoveTo(animElem.target, hashParms);
            }
            else if (animElem.type == AnimType.MOVE_FROM)
            {
                AY_Tween.MoveFrom(animElem.target, hashParms);
            }

            // Each type string can match at most one branch across these chains. A type that
            // matches none starts nothing.
            if (animElem.type == AnimType.SCALE_TO)
            {
                AY_Tween.ScaleTo(animElem.target, hashParms);
            }
            else if (animElem.type == AnimType.SCALE_FROM)
            {
                AY_Tween.ScaleFrom(animElem.target, hashParms);
            }

            if (animElem.type == AnimType.ROTATE_TO)
            {
                AY_Tween.RotateTo(animElem.target, hashParms);
            }
            else if (animElem.type == AnimType.ROTATE_FROM)
            {
                AY_Tween.RotateFrom(animElem.target, hashParms);
            }
            else if (animElem.type == AnimType.UGUI_FADE_TO)
            {
                AY_Tween.UGUIFadeTo(animElem.target, hashParms);
            }
            else if (animElem.type == AnimType.UGUI_FADE_FROM)
            {
                AY_Tween.UGUIFadeFrom(animElem.target, hashParms);
            }
            else if (animElem.type == AnimType.COLOR_TO)
            {
                AY_Tween.ColorTo(animElem.target, hashParms);
            }
            else if (animElem.type == AnimType.COLOR_FROM)
            {
                AY_Tween.ColorFrom(animElem.target, hashParms);
            }
        }

        /// <summary>
        /// Applies one instant element to its target. Each axis or channel is written only when its
        /// parameter is present, so omitted ones keep their current value.
        /// </summary>
        private void ApplyProperties(AnimElement elem)
        {
            //激活对象
            if (elem.type == AnimType.ACTIVE)
            {
                // value is a raw string here, so "true" and "false" parse in any letter case;
                // other text gives false.
                elem.target.SetActive(AnimParam.AsBool(GetAnimParam(elem, "value")));
            }
            //透明度
            else if (elem.type == AnimType.ALPHA)
            {
                var group = elem.target.GetComponent<CanvasGroup>();
                if (group == null)
                {
                    // A CanvasGroup is added on first use so alpha can be set on any target.
                    group = elem.target.AddComponent<CanvasGroup>();
                }
                group.alpha = AnimParam.AsFloat(GetAnimParam(elem, "value"));
            }
            //位置
            else if (elem.type == AnimType.POSITION)
            {
                var pos = elem.target.transform.localPosition;

                var paramX = GetAnimParam(elem, "x");
                var paramY = GetAnimParam(elem, "y");
                var paramZ = GetAnimParam(elem, "z");
                if (paramX != null)
                {
                    pos.x = AnimParam.AsFloat(paramX);
                }
                if (paramY != null)
                {
                    pos.y = AnimParam.AsFloat(paramY);
                }
                if (paramZ != null)
                {
                    pos.z = AnimParam.AsFloat(paramZ);
                }
                elem.target.transform.localPosition = pos;
            }
            //旋转
            else if (elem.type == AnimType.ROTATION)
            {
                // Works on Euler angles from the current rotation, changes only the given axes,
                // and rebuilds the rotation from them.
                var rot = elem.target.transform.localRotation.eulerAngles;

                var paramX = GetAnimParam(elem, "x");
                var paramY = GetAnimParam(elem, "y");
                var paramZ = GetAnimParam(elem, "z");
                if (paramX != null)
                {
                    rot.x = AnimParam.AsFloat(paramX);
                }
                if (paramY != null)
                {
                    rot.y = AnimParam.AsFloat(paramY);
                }
                if (paramZ != null)
                {
                    rot.z = AnimParam.AsFloat(paramZ);
                }
                elem.target.transform.localRotation = Quaternion.Euler(rot);
            }
            //缩放
            else if (elem.type == AnimType.SCALE)
            {
                var scale = elem.target.transform.localScale;

                var paramX = GetAnimParam(elem, "x");
                var paramY = GetAnimParam(elem, "y");
                var paramZ = GetAnimParam(elem, "z");
                if (paramX != null)
                {
                    scale.x = AnimParam.AsFloat(paramX);
                }
                if (paramY != null)
                {
                    scale.y = AnimParam.AsFloat(paramY);
                }
                if (paramZ != null)
                {
                    scale.z = AnimParam.AsFloat(paramZ);
                }
                elem.target.transform.localScale = scale;
            }
            //颜色
            else if (elem.type == AnimType.COLOR)
            {
                // Targets without a UI Graphic are skipped silently.
                var comp = elem.target.GetComponent<Graphic>();
                if (comp != null)
                {
                    var color = comp.color;

                    var paramR = GetAnimParam(elem, "r");
                    var paramG = GetAnimParam(elem, "g");
                    var paramB = GetAnimParam(elem, "b");
                    var paramA = GetAnimParam(elem, "a");
                    if (paramR != null)
                    {
                        color.r = AnimParam.AsFloat(paramR);
                    }
                    if (paramG != null)
                    {
                        color.g = AnimParam.AsFloat(paramG);
                    }
                    if (paramB != null)
                    {
                        color.b = AnimParam.AsFloat(paramB);
                    }
                    if (paramA != null)
                    {
                        color.a = AnimParam.AsFloat(paramA);
                    }
                    comp.color = color;
                }
            }
            //粒子
            else if (elem.type == AnimType.PARTICLE)
            {
                // The action parameter must exist for Particle, AnimClip and Sound elements,
                // because its value is read straight away.
                var action = GetAnimParam(elem, "action").value.ToLower();//play,stop
                var stopOnComplete = GetAnimParam(elem, "stopOnComplete");

                var particle = elem.target.GetComponent<ParticleSystem>();
                if (particle != null)
                {
                    if (action == "play")
                    {
                        elem.target.SetActive(true);
                        particle.time = 0;
                        particle.Play();
                        // A missing stopOnComplete counts as true, so by default the particle is
                        // stopped and hidden later.
                        if (stopOnComplete == null || AnimParam.AsBool(stopOnComplete))
                        {
                            StartCoroutine(StopParticleOnComplete(particle));
                        }
                    }
                    else if (action == "stop")
                    {
                        particle.Stop();
                        particle.gameObject.SetActive(false);
                    }
                }
            }
            //序列帧动画
            else if (elem.type == AnimType.ANIM_CLIP)
            {
                var action = GetAnimParam(elem, "action").value.ToLower();//play,stop
                // The target may itself be another AY_ViewAnim, which plays a nested timeline of
                // that name.
                IAY_AnimClip clip = elem.target.GetComponent<IAY_AnimClip>();
                if (clip != null)
                {
                    var animNameParam = GetAnimParam(elem, "animName");
                    var animName = animNameParam != null ? animNameParam.value : null;
                    if (action == "stop")
                    {
                        clip.Stop();
                    }
                    else
                    {
                        // Any action other than stop plays; with no animName parameter, Play
                        // receives null.
                        clip.Play(animName);
                    }
                }
            }
            //声音
            else if (elem.type == AnimType.SOUND)
            {
                //loopPlay,play,stop
                if (GetAnimParam(elem, "action").value.ToLower() == "loopplay")
                {
                    // Three separate checks on the same action text. The sound name is the
                    // element's name attribute, which ParseKeyPoint keeps as a parameter.
                    RalbeVex.Public.AY_AudioMgr.PlayLoopSound(GetAnimParam(elem, "name").value);
                }
                if (GetAnimParam(elem, "action").value.ToLower() == "play")
                {
                    RalbeVex.Public.AY_AudioMgr.PlaySound(GetAnimParam(elem, "name").value);
                }
                if (GetAnimParam(elem, "action").value.ToLower() == "stop")
                {
                    RalbeVex.Public.AY_AudioMgr.StopSound();
                }
            }
        }

        /// <summary>
        /// Waits for one full emission cycle plus the start lifetime, then stops the particle and
        /// deactivates its object. It runs as a coroutine on this component, so it depends on this
        /// component staying active.
        /// </summary>
        private IEnumerator StopParticleOnComplete(ParticleSystem particle)
        {
            yield return new WaitForSeconds(particle.duration + particle.startLifetime);
            particle.Stop();
            particle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Advances the running timeline only while isPlaying is set. Play also calls it directly
        /// so key points at time 0 fire at once.
        /// </summary>
        protected void Update()
        {
            if (_runningInfo != null && _runningInfo.isPlaying == true)
            {
                TimelineEntity tlEntity = _runningInfo.timeline;
                // The direct call from Play adds this frame's deltaTime as well.
                _runningInfo.runningTime += Time.deltaTime;
               
                // Can fire several key points in one frame when a large time step passes more than
                // one of them.
                while (_runningInfo.keyIndex <= tlEntity.keyPoints.Length - 1)
                {
                    var keyPoint = tlEntity.keyPoints[_runningInfo.keyIndex];
                    // Once one key point's time has not been reached, the loop stops, even if a
                    // later entry in the array has an earlier time.
                    if (!_runningInfo.playedKeyPoints[_runningInfo.keyIndex]
                        && _runningInfo.runningTime >= keyPoint.time)
                    {
                        var animElements = tlEntity.keyPoints[_runningInfo.keyIndex].animElements; 
                        foreach(AnimElement elem in animElements)
                        {
                            // Instant types go to ApplyProperties; every other type string is
                            // treated as a tween.
                            if (elem.type == AnimType.ACTIVE
                                        || elem.type == AnimType.ALPHA
                                        || elem.type == AnimType.COLOR
                                        || elem.type == AnimType.POSITION
                                        || elem.type == AnimType.SCALE
                                        || elem.type == AnimType.ROTATION
                                        || elem.type == AnimType.PARTICLE
                                        || elem.type == AnimType.ANIM_CLIP
                                        || elem.type == AnimType.SOUND
                                        || elem.type == AnimType.DELAY
                                        )
                            {
                                ApplyProperties(elem);
                            }
                            else
                            {
                                RunTweens(elem);
                            }
                        }

                        // The key point is marked and the index advanced only after all its
                        // elements have run.
                        _runningInfo.playedKeyPoints[_runningInfo.keyIndex] = true;
                        //next add 1
                        _runningInfo.keyIndex++;
                    }
                    else
                    {
                        break;
                    }
                }

                //on update
                if (tlEntity.duration <= 0)
                {
                    // A zero-length timeline reports full progress, and completes in the same
                    // call.
                    _onUpdate.Invoke(1f);
                }
                else
                {
                    // Progress is reported before clamping, so the last frame can pass 1. Example:
                    // duration 1.3 and runningTime 1.35 give about 1.04.
                    _onUpdate.Invoke(_runningInfo.runningTime / tlEntity.duration);
                }

                //to complete
                if (_runningInfo.runningTime >= tlEntity.duration)
                {
                    // Clamped so that runningInfo shows exactly the end time after completion.
                    _runningInfo.runningTime = tlEntity.duration;
                    _runningInfo.isPlaying = false;
                    _runningInfo.completed = true;
                    _onComplete.Invoke(tlEntity.name);
                }
            }
        }

        /// <summary>
        /// Finds a parameter by exact, case-sensitive name, first match first, or returns null.
        /// </summary>
        private AnimParam GetAnimParam(AnimElement animElem, string name)
        {
            AnimParam param = null;
            foreach (AnimParam animParam in animElem.animParams)
            {
                if (animParam.name == name)
                {
                    param = animParam;
                    break;
                }
            }
            return param;
        }

        /// <summary>
        /// Returns the first timeline with that name, or null.
        /// </summary>
        private TimelineEntity GetTimeline(string name)
        {
            TimelineEntity tlEntity = null;
            foreach(var entity in m_Timelines)
            {
                if(entity.name == name)
                {
                    tlEntity = entity;
                    break;
                }
            }
            return tlEntity;
        }
        /// <summary>
        /// Maps Int, Float, String or Bool, ignoring case, and gives -1 for anything else.
        /// </summary>
        private VarType ConvertVarType(string typeStr)
        {
            string[] names = Enum.GetNames(typeof(VarType));
            int index = -1;
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i].ToLower() == typeStr.ToLower())
                {
                    index = i;
                    break;
                }
            }
            return (VarType)index;
        }

        /// <summary>
        /// Starts the named timeline from time 0, replacing any run in progress. An unknown or
        /// empty timeline returns early and leaves the previous run untouched.
        /// </summary>
        public void Play(string animName)
        {
            TimelineEntity tlEntity = GetTimeline(animName);
            if (tlEntity == null)
            {
                return;
            }
            if (tlEntity.keyPoints.Length < 1)
            {
                return;
            }

            // A new RunningInfo means no flags or index carry over from an earlier run.
            _runningInfo = new RunningInfo();
            _runningInfo.timeline = tlEntity;
            _runningInfo.runningTime = 0;
            _runningInfo.playedKeyPoints = new bool[tlEntity.keyPoints.Length];
            _runningInfo.keyIndex = 0;
            _runningInfo.isPlaying = true;
            _runningInfo.completed = false;

            //to begin
            Update();

            // onBegin fires after the first Update, so the time-0 key points have run by then, and
            // a zero-length timeline has already raised onComplete.
            _onBegin.Invoke(tlEntity.name);
        }

        /// <summary>
        /// Only clears isPlaying. Tweens, particles and sounds already started are left alone, and
        /// no call here resumes the run.
        /// </summary>
        public void Stop()
        {
            if (_runningInfo != null)
            {
                _runningInfo.isPlaying = false;
            }
        }
    }
}
