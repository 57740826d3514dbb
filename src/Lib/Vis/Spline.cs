/*
 * Wraps an LTSpline built from Points and adds lookup by x. FindT searches for the t whose point
 * has a given x, MakeSamples tables y at even x steps, and SampleAt interpolates y from that
 * table. AddPoint, AddNewPoint and RemovePoint rebuild the curve; a direct edit of Points needs a
 * call to UpdateSpline.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Vis
{
  public class Spline : MonoBehaviour
  {
    LTSpline spline;
    Samples samples;

    public List<Vector3> Points = new List<Vector3>();

    void Awake()
    {
      UpdateSpline();
    }

    public Vector3 Point(float t)
    {
      return spline.point(t);
    }

    public void MakeSamples(float step)
    {
      samples = new Samples();
      samples.Step = step;
      // Sampling runs from the second point's x to the second-to-last point's x, so at least two
      // points are needed.
      samples.StartX = Points[1].x;
      samples.EndX = Points[Points.Count - 2].x;

      // step must be positive. For example, x from 0 to 2 in steps of 0.5 gives 5 samples, though
      // float sums can drop the last one.
      for (float x = samples.StartX; x <= samples.EndX; x += step)
      {
        Debug.Log("lookinf for x " + x);
        Debug.Log("lookinf for t " + FindT(x));
        var p = spline.point(FindT(x));
        samples.Y.Add(p.y);
      }
    }

    public float SampleAt(float x)
    {
      // MakeSamples must run first, and x must lie in [StartX, EndX], or the index falls outside
      // Y. For example, with x = 0.6, start 0, end 2 and 5 samples, the index is 1 and the
      // neighbour is 2. Then q = 0.4 / 0.5 = 0.8, and the result is 0.2·Y[2] + 0.8·Y[1].
      var p = (x - samples.StartX) / (samples.EndX - samples.StartX);
      var index = Mathf.RoundToInt(p * (samples.Y.Count - 1));

      var yReal = samples.Y[index];
      var xReal = samples.StartX + index * samples.Step;
      var yInter = 0.0f;

      if (xReal > x)
      {
        index = Mathf.Max(0, index - 1);
        yInter = samples.Y[index];
      }
      else
      {
        index = Mathf.Min(samples.Y.Count - 1, index + 1);
        yInter = samples.Y[index];
      }


      var xInter = samples.StartX + index * samples.Step;

      // At the ends the neighbour clamps to the same index; q = 1 then returns that sample's y.
      var q = xReal == xInter ? 1.0f : Mathf.Abs(x - xInter) / Mathf.Abs(xReal - xInter);

      return (1 - q) * yInter + q * yReal;
    }

    public float FindT(float x)
    {
      // A coarse-to-fine search: scan t in steps of dist and return at once if some point lies
      // within 0.01 of x in x. Otherwise, narrow the range to ±dist/2 around the closest t, and
      // divide dist by 10. After the 0.01 pass, dist drops below stopDist and the closest t is
      // returned. Because of <=, later ties win.
      var stopDist = 0.01f;

      var dist = 0.1f;

      var from = 0.0f;
      var to = 1.0f;

      while(true)
      {
        var bestDist = float.MaxValue;
        var currBestT = 0.0f;

        for (float t = from; t <= to; t+= dist)
        {
          var p = Point(t);
          var v = Mathf.Abs(p.x - x);

          if (v < stopDist)
          {
            return Mathf.Max(0, Mathf.Min(1, t));
          }

          if (v <= bestDist)
          {
            bestDist = v;
            currBestT = t;
          }

        }

        from = Mathf.Max(0, currBestT - dist*0.5f);
        to = Mathf.Min(1, currBestT + dist*0.5f);
        dist /= 10;
      
        if (dist < stopDist)
        {
          return Mathf.Max(0, Mathf.Min(1, currBestT));
        }
      }
    }

    public void AddPoint(Vector3 pos)
    {
      Points.Add(pos);
      UpdateSpline();
    }

    public void AddNewPoint()
    {
      if(Points.Count == 0)
      {
        Points.Add(Vector3.zero);
        UpdateSpline();
      }    
      else
      {
        // The new point goes one unit right of the last one, so x keeps increasing.
        Points.Add(Points[Points.Count - 1] + new Vector3(1, 0, 0));
        UpdateSpline();
      }
    }

    public void RemovePoint(int index)
    {
      Points.RemoveAt(index);
      UpdateSpline();
    }

    public void UpdateSpline()
    {
      // Called from Awake with the serialized Points; the curve is built from an array of the
      // points at this moment.
      spline = new LTSpline(Points.ToArray());
    }

    /// <summary>
    /// Y[i] holds the curve's y at x = StartX + i·Step.
    /// </summary>
    private class Samples
    {
      public float StartX;
      public float EndX;
      public float Step;
      public List<float> Y;

      public Samples()
      {
        Y = new List<float>();
	    }
    }
  }
}
