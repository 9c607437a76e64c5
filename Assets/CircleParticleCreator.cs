/*
 * On enable, sets up the attached particle system so local x and y velocities follow sine and
 * cosine curves over each particle's normalized lifetime, moving particles around a circle while z
 * speed stays constant per particle.
 */
using UnityEngine;

public class CircleParticleCreator : MonoBehaviour
{    
    //旋转一圈的次数
    public int frequency = 2;

    //精度控制
    public float resolution = 20f;

    //振幅
    public float amplitude = 1f;

    //波动值
    public float value;

    public float Zvalue;

    private void OnEnable()
    {
       CreateCircle();
    }

    private void CreateCircle()
    {
        ParticleSystem particleSystem = GetComponent<ParticleSystem>();
        ParticleSystem.VelocityOverLifetimeModule module = particleSystem.velocityOverLifetime;
        module.enabled = true;
        module.space = ParticleSystemSimulationSpace.Local;
        // With two floats this is the two-constant form, so each particle gets a random z speed
        // between 10 and Zvalue.
        module.z = new ParticleSystem.MinMaxCurve(1.0f/0.1f, Zvalue);
        // 将源速度设置为0。所有运动均由速度叠加控制。
        particleSystem.startSpeed = 0;
        //设置x轴的速度插值
        AnimationCurve curve = new AnimationCurve();
        for (int i = 0; i < resolution; i++)
        {
            // With resolution 20, keys fall at 0, 1/19, …, 1; value 1 gives one full period per
            // lifetime.
            float time = i / (resolution - 1f);
            float speed = Mathf.Sin(time * 2 * Mathf.PI / value);
            // 将速度信息写入曲线
            curve.AddKey(time, speed);
        }
        //给x设置插值速度
        module.x = new ParticleSystem.MinMaxCurve(1.0f/0.1f, curve);

        //设置y轴的速度插值
        AnimationCurve curve2 = new AnimationCurve();
        for (int i = 0; i < resolution; i++)
        {
            float time = i / (resolution - 1f);
            // Cosine on the same keys keeps y a quarter period from x, which makes the path
            // circular.
            float speed = Mathf.Cos(time * 2 * Mathf.PI /value);
            // 将速度信息写入曲线
            curve2.AddKey(time, speed);
        }
        //给y设置插值速度
        module.y = new ParticleSystem.MinMaxCurve(1.0f/0.1f, curve2);
       

        //设置一个初速度
        particleSystem.startSpeed = 0.5f;
    }
}
