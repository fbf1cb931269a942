/*
 * Runs a three-dimensional Vicsek-style flocking simulation and records how ordered it becomes.
 * Method reads the input fields, rebuilds the particles and copies their transforms into the
 * PrePos/PreDir state. While not stopped, each frame advances Scale steps: neighbour averaging,
 * moving with noise, wrapping into the box, then committing Next* into Pre*. After each step it
 * measures the order parameter and advances the step counter. Between minOP and MaxOP it sums that
 * value, and just after MaxOP it averages it once, plots a point and queues a CSV row that
 * SaveButton appends to a file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PlayButton_Coroutine : MonoBehaviour
{
    //数
    [Header("粒子数")]
    [SerializeField] private static int numFish = 10000;
    /// <summary>
    /// Only the first ActuallyNumFish slots are filled by CreateObject3D, and every simulation loop
    /// stops at that count.
    /// </summary>
    public GameObject[] allFish = new GameObject[numFish];
    public GameObject fishPrefab;
    
    [SerializeField] public InputField NumSlider;
    [SerializeField] private Text Numtext;
    //int型の最小値の命令
    private int NmaxValue = 10000, NminValue = 0, NDefalutValue = 100;
    /// <summary>
    /// Loop bound for every per-particle pass, set only by Method.
    /// </summary>
    public int ActuallyNumFish;
    
    //------------------------------------------------------------------

    [Header("領域サイズ")] 
    public Camera m_OrthographicCamera;
    [SerializeField] private InputField SizeSlider;
    [SerializeField] private Text Sizetext;
    private float SmaxValue = 100f, SminValue = 0f, SDefalutValue = 5f;
    /// <summary>
    /// Half the side length entered by the user, so the box spans -tankSize..tankSize on each axis
    /// and one period is 2 * tankSize.
    /// </summary>
    public float tankSize;
    //------------------------------------------------------------------

    [Header("速度")] 
    [SerializeField] private InputField SpeedSlider;
    [SerializeField] private Text Speedtext;
    private float SpeedmaxValue = 0.1f, SpeedminValue = 0f, SpeedDefalutValue = 0.03f;
    /// <summary>
    /// Distance each particle moves per simulation step.
    /// </summary>
    public float Speed;
    //--------------------------------------------------------------------

    [Header("相互作用半径")]
    [SerializeField] private InputField RadiusSlider;
    [SerializeField] private Text Radiustext;
    private float RadiusmaxValue = 3f, RadiusminValue = 0f, RadiusDefalutValue = 1f;
    public float Radius;
    /// <summary>
    /// Radius squared, compared against squared distances so no square root is needed; Radius 1
    /// gives 1.
    /// </summary>
    [SerializeField] private float sqrMagnitude;
    //---------------------------------------------------------------------

    [Header("ノイズ強度")] 
    [SerializeField] private InputField NoiseSlider;
    [SerializeField] private Text Noisetext;
    [SerializeField] private InputField NoiseZehtaSlider;
    [SerializeField] private Text NoiseZehtatext;
    private float NoisemaxValue = 5f, NoiseminValue = 0f,
                  NoiseZehtamaxValue = 5f, NoiseZehtaminValue = 0f,
                  NoiseDefalutValue = 0.1f, NoiseZehtaDefalutValue = 0.1f;
    /// <summary>
    /// Noise is the width of the random turn in the azimuth (y) angle and NoiseZehta in the polar
    /// (z) angle, both in radians.
    /// </summary>
    public float Noise, NoiseZehta;
    //---------------------------------------------------------------------

    //計測時間
    private int time;

    /// <summary>
    /// Set by initialize; Timer counts and OrderParameter3D measures only while it is true.
    /// </summary>
    private bool startCount;
    [SerializeField] private Text Timetext;

    //---------------------------------------------------------------------

    [Header("倍速")] 
    [SerializeField] private Slider ScaleSlider;
    [SerializeField] private Text Scaletext;
    private int ScalemaxValue = 100, ScaleminValue = 0, ScaleDefalutValue = 2;
    /// <summary>
    /// Simulation steps per frame, taken from ScaleSlider as an int; 0 leaves positions unchanged
    /// while draw still runs.
    /// </summary>
    public int Scale;
    //------------------------------------------------------------------

    [Header("秩序変数")] 
    [SerializeField] private Text Ordertext;
    [SerializeField] private Text AverageOPText;

    /// <summary>
    /// Both bounds count simulation steps, since time advances once per step rather than once per
    /// frame.
    /// </summary>
    [SerializeField] private int minOP = 500;                               //計測開始時間
    [SerializeField] private int MaxOP = 1000;                             //計測終了時間

    private float OP;
    /// <summary>
    /// SumOP and FlameOP accumulate samples inside the window, and Calc lets the average be taken
    /// only once per run.
    /// </summary>
    private float SumOP;
    private float AverageOP;
    private int FlameOP;
    private bool Calc = true;
    //--------------------------------------------------------------------
    
    [Header("フレームレート")] 
    [SerializeField] private int frameCount;                   //フレーム数
    private float prevTime;
    private float fps;

    /// <summary>
    /// Pre* is the committed state every particle reads during a step, and Next* is written during
    /// it, so the update order among particles does not change the result.
    /// </summary>
    Vector3[] PrePos = new Vector3[numFish];
    Vector3[] NextPos = new Vector3[numFish];
    Vector3[] PreDir = new Vector3[numFish];
    Vector3[] NextDir = new Vector3[numFish];
    /// <summary>
    /// Per-particle mean heading of its neighbours, as (0, azimuth, polar) in degrees.
    /// </summary>
    Vector3[] AverageRotation = new Vector3[numFish];

    //-----------------------------
    private Vector3 DefaultFishPos;
    /// <summary>
    /// Scratch values shared by WideDistance and WideDistance3D; Within holds the last result.
    /// </summary>
    private Vector3 RelativeFishPos;
    private bool Within = false;
    //-----------------------
    
    [SerializeField] private bool StopState;
    [SerializeField] GameObject CubeFrame;
    /// <summary>
    /// The box frame instance, kept so DeleteObject can remove it.
    /// </summary>
    GameObject cube;
    
    //---------------------------------------------------------------------


    [Header("グラフ")]
    [SerializeField] private RectTransform Graph;

    [SerializeField] private GameObject Point;
    /// <summary>
    /// Graph points in creation order; DeleteData removes from the end.
    /// </summary>
    [SerializeField] private List<GameObject> Plots = new List<GameObject>();
    [Header("RGB")]
    [SerializeField] private int red;
    [SerializeField] private int Green;
    [SerializeField] private int Blue;
    public InputField inputFieldRed;
    public InputField inputFieldGreen;
    public InputField inputFieldBlue;
    [Header("記録")]
    [SerializeField] private Text LogText;

    [SerializeField] private Scrollbar Vertical;
    //プレーヤーが入力した文字のポインタ
    public InputField inputName;
    public InputField inputPath;
    

    //書き込みファイル
    StreamWriter sw;

    //ファイルがあったら「追記」なかったら作成
    
    List<string> list = new List<string>();
    // How many rows of list each file already holds, by its full path.
    Dictionary<string, int> savedRows = new Dictionary<string, int>();

    //計測区間の文字入力
    [Header("計測区間")]
    public InputField inputFieldMinTime;
    public InputField inputFieldMaxTime;

    public Text minOPtext;
    public Text MaxOPtext;
    // Start is called before the first frame update
    void Start()
    {
        // TimeScale reads the slider before ResetSlider moves it to its default, so the default
        // takes effect from the first Update. Timer with startCount false only zeroes time.
        TimeScale();
        ResetSlider();
        Timer(startCount);
    }

    // Update is called once per frame
    void Update()
    {
        // Real runs before draw so the rendered transforms show this frame's last step; TimeScale
        // runs after, so a slider change applies from the next frame.
        if (!StopState)
        {
            Real();
            draw();
            TimeScale();
        }
    }

    public void Stop()
    {
        if (StopState == true)
        {
            StopState = false;
        }

        else if (StopState == false)
        {
            StopState = true;
        }
    }

    /// <summary>
    /// Pushes the committed state into the scene objects, and relies on each particle prefab having
    /// a Renderer on child 0 and a SpriteRenderer on child 1.
    /// </summary>
    private void draw()
    {
        for (int i = 0; i < ActuallyNumFish; i++)
        {
            allFish[i].transform.position = PrePos[i];
            allFish[i].transform.localEulerAngles = PreDir[i];

            // Hue comes from the azimuth: (180 + y) / 360 maps -180..180 onto 0..1, so y = 0 gives
            // hue 0.5 and y = 90 gives 0.75.
            Color col = Color.HSVToRGB(((180f + PreDir[i].y) / 360), 1f, 1f);
            
            allFish[i].transform.GetChild(0).GetComponent<Renderer>().material.color = col;
            allFish[i].transform.GetChild(1).GetComponent<SpriteRenderer>().color = col;
        }
    }

    /// <summary>
    /// Each pass runs over all particles before the next begins, so every average reads PreDir from
    /// before this step and NextFlame commits only after every particle has its Next* values.
    /// </summary>
    private void Real()
    {
        for (int s = 0; s < Scale; s++)
        {

            for (int i = 0; i < ActuallyNumFish; i++)
            {
                CheckDistance(i);
            }
            for (int i = 0; i < ActuallyNumFish; i++)
            {
                Vicsek3D(i);
            }
            for (int i = 0; i < ActuallyNumFish; i++)
            {
                DragonQuestWorld3D(i);
            }
            for (int i = 0; i < ActuallyNumFish; i++)
            {
                NextFlame(i);
            }
            // Measured after the commit, so OP describes the state just reached; Timer then counts
            // the step and may sample that OP.
            OrderParameter3D(startCount);
            Timer(startCount);
        }
    }
    
    //ビセック方程式
    void Vicsek3D(int i)
    {
        // Moves along PreDir, the direction that StartPosition or the previous step's NextFlame
        // set, so position and heading both come from one state.
        Vector3 heading = Quaternion.Euler(PreDir[i]) * Vector3.up;
        NextPos[i] = PrePos[i] + Speed * heading; 
        // Mathf.Rad2Deg turns radians into degrees, so Noise is a width in radians: Noise 0.1 gives
        // a random turn of up to ±0.05 rad, about ±2.86°, around the neighbour average.
        NextDir[i] = AverageRotation[i] + new Vector3(0,Mathf.Rad2Deg * Random.Range(-Noise / 2, Noise / 2), Mathf.Rad2Deg * Random.Range(-NoiseZehta / 2, NoiseZehta / 2)); 
    }
    /// <summary>
    /// Planar variant that steps along the forward axis of NextDir and adds noise only to the y
    /// angle; Real calls the 3D path instead.
    /// </summary>
    void Vicsek(int i)
    {
        Vector3 heading = Quaternion.Euler(NextDir[i]) * Vector3.forward;
        NextPos[i] = PrePos[i] + Speed * heading;
        NextDir[i] = AverageRotation[i] + new Vector3(0,Mathf.Rad2Deg * Random.Range(-Noise / 2, Noise / 2), 0);

        }
    //相互作用半径で近接する粒子集合の計算
    void CheckDistance(int i)
    {
        // Delegates directly to Average3D for particle i.
        Average3D(i); 
    }

    //平均を計算してもう一フレーム占める
    void Average3D(int i)
    {
        // Count is never zero: particle i tests itself at distance 0, which is within any
        // sqrMagnitude of at least 0, so the divisions below always have a divisor of one or more.
        AverageRotation[i] = Vector3.zero;
        float x = 0, y = 0,z = 0; 
        float u = 0,cosη = 0,sinη = 0; 
        float rotationX = 0,rotationY = 0; 
        int Count = 0;
        
        for (int e = 0; e < ActuallyNumFish; e++) 
        { 
            if (WideDistance3D(sqrMagnitude, i, e)) 
            { 
                Vector3 dir = PreDir[e]; 
                // dir.y is read as the azimuth and dir.z as the polar angle, both in degrees. Each
                // neighbour adds a unit vector, so opposite headings cancel instead of averaging to
                // a middle angle.
                x += Mathf.Cos(Mathf.Deg2Rad*dir.y)*Mathf.Sin(Mathf.Deg2Rad*dir.z); 
                y += Mathf.Sin(Mathf.Deg2Rad*dir.y)*Mathf.Sin(Mathf.Deg2Rad*dir.z); 
                z += Mathf.Cos(Mathf.Deg2Rad*dir.z);
                Count++;
            } 
        } 

        cosη = x/Count; 
        sinη = y/Count; 
        u = z/Count; 
        // The polar angle comes from the horizontal length against u and lies in 0..180°; the
        // azimuth comes from atan2 and lies in -180..180°. Example: self at (y 0, z 90) and one
        // neighbour at (y 90, z 90) give x = 1, y = 1, z ≈ 0, so the result is azimuth 45° and
        // polar 90°.
        rotationX = Mathf.Atan2(Mathf.Sqrt(cosη * cosη +sinη*sinη), u) * Mathf.Rad2Deg; 
        rotationY = Mathf.Atan2(sinη, cosη) * Mathf.Rad2Deg; 
        // Stored in the same (0, azimuth, polar) layout that is read at the top of the neighbour
        // loop, so the next step can reuse it unchanged.
        AverageRotation[i] = new Vector3(0, rotationY, rotationX); 
    }

        /// <summary>
        /// Planar averaging over y angles only, using the x-z periodic images from WideDistance.
        /// </summary>
        void AverageM2(int i)
        {
            AverageRotation[i] = Vector3.zero;
            float x = 0, y = 0;
            float cosη = 0, sinη = 0;
            float rotation = 0;
            int Count = 0;

            for (int j = 0; j < ActuallyNumFish; j++)
            {
                if (WideDistance(sqrMagnitude, i, j))
                {
                    Vector3 dir = PreDir[j];
                    x += Mathf.Cos(Mathf.Deg2Rad * dir.y);
                    y += Mathf.Sin(Mathf.Deg2Rad * dir.y);
                    Count++;

                }
            }

            cosη = x / Count;
            sinη = y / Count;
            rotation = Mathf.Atan2(sinη, cosη) * Mathf.Rad2Deg;

            AverageRotation[i] = new Vector3(0, rotation, 0);
        }

    //計算が一周終えたら更新
    private void NextFlame(int i)
    {
        PrePos[i] = NextPos[i];
        PreDir[i] = NextDir[i];
    }

        /// <summary>
        /// Tests whether particle i lies within sqrt(dis) of particle A or of one of A's eight
        /// copies shifted by one period in x, z or both, returning true at the first match.
        /// </summary>
        bool WideDistance(float dis, int A, int i)
        {

            Within = false;
            DefaultFishPos = PrePos[A];
            RelativeFishPos = DefaultFishPos;
            Vector3 v = PrePos[i] - RelativeFishPos;
            //fishPos[i]-defaultFishposが自分とのベクトルを終える
            if (v.sqrMagnitude <= dis)
            {
                Within = true;
                return Within;
            }
            RelativeFishPos.x = DefaultFishPos.x + 2 * tankSize;
            v = PrePos[i] - RelativeFishPos;
            if (v.sqrMagnitude <= dis)
            {
                Within = true;
                return Within;
            }
            RelativeFishPos.x = DefaultFishPos.x - 2 * tankSize;
            v = PrePos[i] - RelativeFishPos;
            if (v.sqrMagnitude <= dis)
            {
                Within = true;
                return Within;
            }
            // x is restored before the z-only shifts, so those copies move in z alone.
            RelativeFishPos.x = DefaultFishPos.x;
            RelativeFishPos.z = DefaultFishPos.z + 2 * tankSize;
            v = PrePos[i] - RelativeFishPos;
            if (v.sqrMagnitude <= dis)
            {
                Within = true;
                return Within;
            }
            RelativeFishPos.z = DefaultFishPos.z - 2 * tankSize;
            v = PrePos[i] - RelativeFishPos;
            if (v.sqrMagnitude <= dis)
            {
                Within = true;
                return Within;
            }
            RelativeFishPos.x = DefaultFishPos.x + 2 * tankSize;
            RelativeFishPos.z = DefaultFishPos.z + 2 * tankSize;
            v = PrePos[i] - RelativeFishPos;
            if (v.sqrMagnitude <= dis)
            {
                Within = true;
                return Within;
            }
            RelativeFishPos.x = DefaultFishPos.x - 2 * tankSize;
            RelativeFishPos.z = DefaultFishPos.z + 2 * tankSize;
            v = PrePos[i] - RelativeFishPos;
            if (v.sqrMagnitude <= dis)
            {
                Within = true;
                return Within;
            }
            RelativeFishPos.x = DefaultFishPos.x + 2 * tankSize;
            RelativeFishPos.z = DefaultFishPos.z - 2 * tankSize;
            v = PrePos[i] - RelativeFishPos;
            if (v.sqrMagnitude <= dis)
            {
                Within = true;
                return Within;
            }
            RelativeFishPos.x = DefaultFishPos.x - 2 * tankSize;
            RelativeFishPos.z = DefaultFishPos.z - 2 * tankSize;
            v = PrePos[i] - RelativeFishPos;
            if (v.sqrMagnitude <= dis)
            {
                Within = true;
                return Within;
            }

            return Within;
        }

        /// <summary>
        /// Same test in 3D across 27 images: for each y offset of -1, 0 or +1 periods it tries the
        /// nine x-z copies. Example with tankSize 2.5: A at x 2.4 and i at x -2.4 are 4.8 apart,
        /// but the copy at x -2.6 is 0.2 away, so with Radius 1 the test is true.
        /// </summary>
        bool WideDistance3D(float dis, int A, int i)
        {
            Within = false;
            DefaultFishPos = PrePos[A];
            float posY = DefaultFishPos.y;
            for (int j = -1; j <= 1; j++)
            {
                // Only the copy in DefaultFishPos is shifted. PrePos[A] itself is never moved.
                DefaultFishPos.y = posY + j * 2 * tankSize;
                RelativeFishPos = DefaultFishPos;
                Vector3 v = PrePos[i] - RelativeFishPos;
                //fishPos[i]-defaultFishposが自分とのベクトルを終える
                if (v.sqrMagnitude <= dis)
                {
                    Within = true;
                    return Within;
                }

                RelativeFishPos.x = DefaultFishPos.x + 2 * tankSize;
                v = PrePos[i] - RelativeFishPos;
                if (v.sqrMagnitude <= dis)
                {
                    Within = true;
                    return Within;
                }

                RelativeFishPos.x = DefaultFishPos.x - 2 * tankSize;
                v = PrePos[i] - RelativeFishPos;
                if (v.sqrMagnitude <= dis)
                {
                    Within = true;
                    return Within;
                }

                RelativeFishPos.x = DefaultFishPos.x;
                RelativeFishPos.z = DefaultFishPos.z + 2 * tankSize;
                v = PrePos[i] - RelativeFishPos;
                if (v.sqrMagnitude <= dis)
                {
                    Within = true;
                    return Within;
                }

                RelativeFishPos.z = DefaultFishPos.z - 2 * tankSize;
                v = PrePos[i] - RelativeFishPos;
                if (v.sqrMagnitude <= dis)
                {
                    Within = true;
                    return Within;
                }

                RelativeFishPos.x = DefaultFishPos.x + 2 * tankSize;
                RelativeFishPos.z = DefaultFishPos.z + 2 * tankSize;
                v = PrePos[i] - RelativeFishPos;
                if (v.sqrMagnitude <= dis)
                {
                    Within = true;
                    return Within;
                }

                RelativeFishPos.x = DefaultFishPos.x - 2 * tankSize;
                RelativeFishPos.z = DefaultFishPos.z + 2 * tankSize;
                v = PrePos[i] - RelativeFishPos;
                if (v.sqrMagnitude <= dis)
                {
                    Within = true;
                    return Within;
                }

                RelativeFishPos.x = DefaultFishPos.x + 2 * tankSize;
                RelativeFishPos.z = DefaultFishPos.z - 2 * tankSize;
                v = PrePos[i] - RelativeFishPos;
                if (v.sqrMagnitude <= dis)
                {
                    Within = true;
                    return Within;
                }


                RelativeFishPos.x = DefaultFishPos.x - 2 * tankSize;
                RelativeFishPos.z = DefaultFishPos.z - 2 * tankSize;
                v = PrePos[i] - RelativeFishPos;
                if (v.sqrMagnitude <= dis)
                {
                    Within = true;
                    return Within;
                }
            }

            return Within;

        }
     //四次元空間をつなげる
    void DragonQuestWorld(int i)
    {
        if (NextPos[i].x > tankSize)
        {
            NextPos[i] = new Vector3((NextPos[i].x) - 2 * tankSize, 0, NextPos[i].z);
        }
        else if (NextPos[i].x < -tankSize)
        {
            NextPos[i] = new Vector3(NextPos[i].x + 2 * tankSize, 0, NextPos[i].z);
        }

        if (NextPos[i].z > tankSize)
        {
            NextPos[i] = new Vector3(NextPos[i].x, 0, NextPos[i].z - 2 * tankSize);
        }

        else if (NextPos[i].z < -tankSize)
        {
            NextPos[i] = new Vector3(NextPos[i].x, 0, NextPos[i].z + 2 * tankSize);
        }
    }

        /// <summary>
        /// Wraps each axis by at most one period, so a position more than one side length outside
        /// stays outside after this call.
        /// </summary>
        void DragonQuestWorld3D(int i)
        {
            if (NextPos[i].x > tankSize)
            {
                NextPos[i] = new Vector3((NextPos[i].x) - 2 * tankSize, NextPos[i].y, NextPos[i].z);
            }
            else if (NextPos[i].x < -tankSize)
            {
                NextPos[i] = new Vector3(NextPos[i].x + 2 * tankSize, NextPos[i].y, NextPos[i].z);
            }

            if (NextPos[i].y > tankSize)
            {
                NextPos[i] = new Vector3(NextPos[i].x, NextPos[i].y - 2 * tankSize, NextPos[i].z);
            }

            else if (NextPos[i].y < -tankSize)
            {
                NextPos[i] = new Vector3(NextPos[i].x, NextPos[i].y + 2 * tankSize, NextPos[i].z);
            }

            if (NextPos[i].z > tankSize)
            {
                NextPos[i] = new Vector3(NextPos[i].x, NextPos[i].y, NextPos[i].z - 2 * tankSize);
            }

            else if (NextPos[i].z < -tankSize)
            {
                NextPos[i] = new Vector3(NextPos[i].x, NextPos[i].y, NextPos[i].z + 2 * tankSize);
            }
        }
        

    //-------------------------------------------------------------------
     public void Timer(bool state)
    {
        // With state true, time counts steps and updates the label; with false it is reset to 0.
        if (state == true)
        {
            time++;
            Timetext.text = time.ToString();
        }
        else if(state == false)
        {
            time = 0;
        }
        // Sampling covers minOP <= time < MaxOP, and the average fires once at the first step past
        // MaxOP. With 500 and 1000, steps 500..999 give 500 samples and the average is taken at
        // step 1001.
        if(time >= minOP && time < MaxOP)
        {
            CalcSumOrder();
        }
        if(time > MaxOP && Calc)
        {
            CalcAveOrder();
        }
    }
     
     //フレーム測定開始
        public void ResetFlameOrigin()
        {
            // Restarts the window that FlameRate measures from.
            frameCount = 0;
            prevTime = 0f;
        }
        //フレーム
        public void FlameRate()
        {
            // Frames are counted until at least 0.2 s of real time has passed, then divided by
            // that time; 12 frames in 0.24 s gives 50 fps.
            frameCount++;
            float time = (Time.realtimeSinceStartup - prevTime);
            if (time >= 0.2f)
            {
                fps = frameCount / time;
                frameCount = 0;
                prevTime = Time.realtimeSinceStartup;
            }
        }
        //----------------------------

        public void TimeScale()
        {
            // The slider value is truncated to an int.
            Scale = (int)ScaleSlider.value;
            Scaletext.text = Scale.ToString();
        }
        
        
        
        //初期化
        public void ResetSlider()
        {
            // Only the texts are reset; the values take effect when Method parses them. Formats f1
            // and f2 fix the shown decimals.
            NumSlider.text = NDefalutValue.ToString();
            Numtext.text = NDefalutValue.ToString();
            SizeSlider.text = SDefalutValue.ToString("f1");
            Sizetext.text = SDefalutValue.ToString("f1");
            SpeedSlider.text = SpeedDefalutValue.ToString("f2");
            Speedtext.text = SpeedDefalutValue.ToString("f2");
            RadiusSlider.text = RadiusDefalutValue.ToString("f2");
            Radiustext.text = RadiusDefalutValue.ToString("f2");
            NoiseSlider.text = NoiseDefalutValue.ToString("f1");
            Noisetext.text = NoiseDefalutValue.ToString("f1");
            NoiseZehtaSlider.text = NoiseZehtaDefalutValue.ToString("f1");
            NoiseZehtatext.text = NoiseZehtaDefalutValue.ToString("f1");
            // The range is set before the value, so the default of 2 falls inside 0..100.
            ScaleSlider.minValue = ScaleminValue;
            ScaleSlider.maxValue = ScalemaxValue;
            ScaleSlider.value = ScaleDefalutValue;
            Scaletext.text = ScaleDefalutValue.ToString();
        }

        public void SetSliderValue()
        {
            // Copies the typed entries into the labels that Log later writes into CSV rows.
            Numtext.text = NumSlider.text;
            Sizetext.text = SizeSlider.text;
            Speedtext.text = SpeedSlider.text;
            Radiustext.text = RadiusSlider.text;
            Noisetext.text = NoiseSlider.text;
            NoiseZehtatext.text = NoiseZehtaSlider.text;
        }
        /// <summary>
        /// int.Parse and float.Parse throw on text that is not a number, in which case the rebuild
        /// below does not run and the previous particles stay.
        /// </summary>
        public void Method()
        {
            //数
            // Kept within NminValue..NmaxValue, as the particle arrays hold numFish (10000).
            ActuallyNumFish = Mathf.Clamp(int.Parse(NumSlider.text), NminValue, NmaxValue);
            Debug.Log(ActuallyNumFish);
            // The entry is rounded to one decimal and then halved: 5.04 becomes 5.0 and then 2.5.
            // Unity's orthographicSize is half the view height, so the full side fits vertically.
            tankSize = (Mathf.Round(float.Parse(SizeSlider.text)*10)/10)/2;
            Debug.Log(tankSize);
            m_OrthographicCamera.orthographicSize = tankSize;
            // Rounded to two decimals, so 0.034 becomes 0.03; Radius is rounded the same way, and
            // both noise values to one decimal.
            Speed = (Mathf.Round(float.Parse(SpeedSlider.text)*100)/100);
            Debug.Log(Speed);
            Radius = (Mathf.Round(float.Parse(RadiusSlider.text)*100)/100);
            Debug.Log(Radius);
            sqrMagnitude = Radius * Radius;
            Debug.Log(sqrMagnitude);
            Noise = (Mathf.Round(float.Parse(NoiseSlider.text)*10)/10);
            Debug.Log(Noise);
            NoiseZehta = (Mathf.Round(float.Parse(NoiseZehtaSlider.text)*10)/10);
            Debug.Log(NoiseZehta);
            
            
            // The order matters: old objects go first, StartPosition reads the transforms
            // CreateObject3D just placed, and initialize restarts counting only after the new
            // state is in place.
            DeleteObject();
            CreateObject3D();
            StartPosition();
            initialize();

        }

        void initialize()
        {
            // Restarts the step count and the measurement, including Calc so that a new average
            // can be taken.
            startCount = true;
            time = 0;
            Calc = true;
            OP = 0f;
            SumOP = 0f;
            FlameOP = 0;
            AverageOP = 0f;
            AverageOPText.text = AverageOP.ToString();
        }

        void StartPosition()
        {
            for (int i = 0; i < ActuallyNumFish; i++)
            {
                PrePos[i] = allFish[i].transform.position;
                // Unity returns Euler angles in 0..360 form here, while Average3D produces
                // -180..180; the trigonometry treats both the same way.
                PreDir[i] = allFish[i].transform.localEulerAngles;
            }
        }

        /// <summary>
        /// Planar setup that places particles at y 0 with a random turn about y only.
        /// </summary>
        void CreateObject()
        {
            var Boids = new GameObject("Boids").transform;

            for (int i = 0; i < ActuallyNumFish; i++)
            {
                var pos = new Vector3(Random.Range(-tankSize, tankSize), 0, Random.Range(-tankSize, tankSize));
                allFish[i] = Instantiate(fishPrefab, Vector3.zero,
                    Quaternion.Euler(0, Random.Range(-180, 180), 0));
                allFish[i].transform.SetParent(Boids);
                // The sprite scales with the box; tankSize 2.5 gives 0.045 by 0.03.
                allFish[i].transform.GetChild(1).gameObject.transform.localScale = new Vector3(9f * (tankSize / 500), 6f * (tankSize / 500), 1f);
                allFish[i].transform.position = Boids.transform.position + pos;

            }
        }

        void CreateObject3D()
        {
            var Boids = new GameObject("Boids").transform;

            for (int i = 0; i < ActuallyNumFish; i++)
            {
                // Each call creates a new "Boids" root, and positions are drawn uniformly in the
                // cube.
                var pos = new Vector3(Random.Range(-tankSize, tankSize), Random.Range(-tankSize,tankSize), Random.Range(-tankSize,tankSize));
                // These are the integer overloads of Random.Range, so the max is exclusive: 0..179
                // and -180..179.
                float RotationX = Random.Range(0 , 180);
                float RotationY = Random.Range(-180, 180);
                allFish[i] = Instantiate(fishPrefab, Vector3.zero,
                    Quaternion.Euler(0, RotationY, RotationX));
                
                Color color = new Color(Mathf.Clamp01(RotationY),Mathf.Clamp01(RotationX),0.5f);
                allFish[i].transform.GetChild(0).GetComponent<Renderer>().material.color = color;
                
                allFish[i].transform.SetParent(Boids);
                allFish[i].transform.GetChild(1).gameObject.transform.localScale = new Vector3(9f * (tankSize / 500), 6f * (tankSize / 500), 1f);
                allFish[i].transform.position = Boids.transform.position + pos;
                
            }
            cube = Instantiate(CubeFrame,Vector3.zero, Quaternion.identity);
            // Scales the frame by the side length 2 * tankSize, so a unit-sized frame matches the
            // box.
            cube.transform.localScale = 2 * tankSize * cube.transform.localScale;
        }

        void DeleteObject()
        {
            // Runs over every slot up to numFish, so objects from a larger earlier run are also
            // removed. Unity's Destroy takes effect at the end of the frame.
            for (int i = 0; i < numFish; i++)
            {
                Destroy(allFish[i]);
                
            }
            Destroy(cube);

        }
        
        
        //------------------------------------------------------------
        void OrderParameter(bool state)
        {
            float i = 0;
            float j = 0;
            if (state == true)
            {
                for (int q = 0; q < ActuallyNumFish; q++)
                {
                    Vector3 dir = PreDir[q];
                    i += Mathf.Cos(Mathf.Deg2Rad * dir.y);
                }

                for (int q = 0; q < ActuallyNumFish; q++)
                {
                    Vector3 dir = PreDir[q];
                    j += Mathf.Sin(Mathf.Deg2Rad * dir.y);
                }

                OP = 1f / ActuallyNumFish * Mathf.Sqrt(i * i + j * j);
                Ordertext.text = OP.ToString();
            }
        }

        /// <summary>
        /// Same measure in 3D, using the azimuth/polar mapping of Average3D. Half the particles at
        /// (y 0, z 90) and half at (y 180, z 90) give 0; all identical give 1.
        /// </summary>
        void OrderParameter3D(bool state)
        {
            float i = 0;
            float j = 0;
            float k = 0;
            if (state == true)
            {
                for (int e = 0; e < ActuallyNumFish; e++)
                {
                    Vector3 dir = PreDir[e];
                    i += Mathf.Cos(Mathf.Deg2Rad * dir.y) * Mathf.Sin(Mathf.Deg2Rad * dir.z);
                }

                for (int e = 0; e < ActuallyNumFish; e++)
                {
                    Vector3 dir = PreDir[e];
                    j += Mathf.Sin(Mathf.Deg2Rad * dir.y) * Mathf.Sin(Mathf.Deg2Rad * dir.z);
                }

                for (int e = 0; e < ActuallyNumFish; e++)
                {
                    Vector3 dir = PreDir[e];
                    k += Mathf.Cos(Mathf.Deg2Rad * dir.z);
                }

                OP = 1f / ActuallyNumFish * Mathf.Sqrt(i * i + j * j + k * k);
                Ordertext.text = OP.ToString();
            }
        }

        void CalcSumOrder()
        {
            SumOP += OP;
            FlameOP++;
            // A red timer label marks the steps inside the measuring window.
            Timetext.color = Color.red;
        }
        void CalcAveOrder()
        {
            // The average and its label are set before Log runs, because Log copies AverageOPText
            // into the CSV row. The sums are then cleared and Calc turned off, so this runs once
            // per run.
            AverageOP = SumOP / FlameOP;
            AverageOPText.text = AverageOP.ToString();
            Debug.Log(AverageOP);
            Calc = false;
            SumOP = 0;
            FlameOP = 0;
            Timetext.color = Color.black;
            AddPoint();

            Log();

        }

        void AddPoint()
        {
            // Maps Noise 0..5.5 and AverageOP 0..1.1 onto 0..330. Noise 0.1 and OP 0.9 give (6,
            // 270).
            Vector2 PlotArea = new Vector2((Noise / 5.5f) * 330, (AverageOP / 1.1f) * 330);
            var img = Point.GetComponent<Image>();
            // The colour is set on Point before it is copied, so the new plot carries it at alpha
            // 0.6.
            img.color = new Color(((float)red) / 255, ((float)Green)/255, ((float)Blue)/255, 0.6f);
            Debug.Log(img.color);
            GameObject obj =  Instantiate(Point, PlotArea, Quaternion.identity);
            Plots.Add(obj);
            // With worldPositionStays false, the values given to Instantiate become the local
            // position inside Graph.
            obj.transform.SetParent(Graph.transform, false);
            
        }

        public void DeleteData()
        {
            // Each finished measurement adds one plot and one row together, so removing the last
            // of each keeps them paired.
            if(Plots.Count - 1 >= 0)
            {
                Destroy(Plots[Plots.Count - 1]);
                Plots.RemoveAt(Plots.Count - 1);
                list.RemoveAt(list.Count - 1);
                // A saved row stays in its file, and the next row takes its place in list.
                foreach (string path in new List<string>(savedRows.Keys))
                {
                    // Example: a file saved with 3 rows, then one deletion, drops its count to 2,
                    // so the next new row is written there at the next save.
                    if (savedRows[path] > list.Count)
                    {
                        savedRows[path] = list.Count;
                    }
                }
            }
        }

        public void InputRed()
        {
            // The RGB inputs are parsed as given and are not clamped to 0..255.
            red = int.Parse(inputFieldRed.text);
        }
        public void InputGreen()
        {
            Green = int.Parse(inputFieldGreen.text);
        }
        public void InputBlue()
        {
            Blue = int.Parse(inputFieldBlue.text);
        }
        //配置場所の選択
        public void FilePath()
        {
            // Fills the path field with a fixed folder that the user can edit before saving.
            string path = "F:/大学関連/研究";
                inputPath.text = path;
                
        }
        

        public void SaveButton()
        {
            // FileInfo.AppendText creates the file if it is missing and writes at its end.
            var file = new FileInfo(inputPath.text + "/" + inputName.text + ".csv");
            StreamWriter Writer = file.AppendText();
            // The header goes only into an empty file. list holds only the rows, and each save
            // writes those that no earlier save wrote to this file.
            if (Writer.BaseStream.Length == 0)
            {
                // The eight header fields follow the order of the values in Log's row, and both
                // end with a trailing comma.
                Writer.WriteLine("\"N\",\"L\",\"v\",\"r\",\"η\",\"minOP\",\"MaxOP\",\"OP\"," );
            }
            // Keyed by FullName, so different spellings of one path share a count. With 5 rows and
            // 3 saved, only rows 3 and 4 are written.
            savedRows.TryGetValue(file.FullName, out int saved);
            for (int i = saved; i < list.Count; i++)
            {
                //改行をしないと文字が横に並んでる
                Writer.WriteLine(list[i]);
                
            }
            Writer.Flush();
            Writer.Close();
            savedRows[file.FullName] = list.Count;
            Debug.Log("Save Completed");
        }


        void Log()
        {
            LogText.text += "η=" + Noise + "\n";
            LogText.text += "OP=" + AverageOP + "\n";
            LogText.text += "-----------------------------------\n";
            // Grows the text area by 66 for the three lines just added, then moves the scrollbar
            // to its 0 end.
            LogText.rectTransform.sizeDelta += new Vector2(0, 66);
            Vertical.value = 0f;
            // Built from label texts rather than the parsed values, so N is the text as entered,
            // before Method's clamp.
            list.Add("\""+ Numtext.text + "\"" + ",\"" + Sizetext.text + "\"" + ",\"" + Speedtext.text + "\"" + ",\"" + Radiustext.text + "\"" + ",\"" + Noisetext.text + "\"" + ",\"" + minOPtext.text + "\"" + ",\"" + MaxOPtext.text + "\"" + ",\"" + AverageOPText.text + "\"" + ",");
            
        }
        
        
        
        
        //計測区間入力文字
        public void InputMinTime()
        {
            // A change during a run applies from the next Timer call, and the label feeds the next
            // CSV row.
            minOP = int.Parse(inputFieldMinTime.text);
            minOPtext.text = minOP.ToString();
            Debug.Log(minOP);
        }
        public void InputMaxTime()
        {
            // Like the minimum, this is parsed without checking that it lies above minOP.
            MaxOP = int.Parse(inputFieldMaxTime.text);
            MaxOPtext.text = MaxOP.ToString();
            Debug.Log(MaxOP);
            
        }
        
        
}
