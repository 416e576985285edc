using UnityEngine;

/// <summary>
/// Quadratic Bezier from start to end whose control point is pushed off the straight chord by
/// amounts scaled with the chord length, so the arc keeps its shape at any distance.
/// </summary>
public class BezierHelper
{
    Vector3 startPosition;
    Vector3 targetPosition;
    float distance;
    float angle;
    float angle_sin;
    float angle_cos;

    const int subdivs = 20;

    float heightCoeff;
    float dxCoeff;
    float[] speedsByChordsLengths;
    float totalLength;
    Vector3 centerPos;
    bool flyDown;

    public BezierHelper(Vector3 startPos,  Vector3 endPos, float heightCoeff, float dxCoeff, bool flyDown, System.Func<Vector3, Vector3> clampCenterPosFunc = null)
    {
        startPosition = startPos;
        targetPosition = endPos;
        
        this.heightCoeff = heightCoeff;
        this.dxCoeff = dxCoeff;
        this.flyDown = flyDown;

        // Vector2.Distance ignores z, so distance, angle and the control offset live only in the
        // XY plane.
        distance = Vector2.Distance(targetPosition, startPosition);
        float dx = targetPosition.x - startPosition.x;
        float dy = targetPosition.y - startPosition.y;
        angle = Mathf.Atan2(dy, dx);
        angle_sin = Mathf.Sin(angle);
        angle_cos = Mathf.Cos(angle);

        centerPos = GetCenterBezierPoint();
        if (clampCenterPosFunc != null)
            centerPos = clampCenterPosFunc(centerPos);
        PrepareCoords();
    }

    public Vector3 GetPos(float t)
    {
        return GetQuadBezierPoint(startPosition, centerPos, targetPosition, t);
    }

    Vector3 GetCenterBezierPoint()
    {

        var centerPos = Vector3.zero;  //место срединной точки в координатах со смещением угла
       
        // Only x and y are rotated below, so the control point always takes the target's z.
        centerPos.z = targetPosition.z;
        // Built in a frame where x runs along the chord and y across it, then rotated by angle and
        // moved to start. Example: start (0,0), end (10,0), dxCoeff 0.5, heightCoeff 0.5 gives
        // (5,5), or (5,-5) with flyDown.
        centerPos.x = distance * dxCoeff;  //по оси Х - расстояние*коэфициент смещения по оси Х
        centerPos.y = distance * heightCoeff; //на оси У - расстояние*коэфициент смещения по оси У
        if (flyDown)
            centerPos.y = -centerPos.y;

        //кладем точку с заданным сдвигом в нашу плоскость, тем самым смещаем дугу на нужную высоту (высоту сдвига можно задавать коэфициентом)
        var res = centerPos;

        //find center bezier point with height and distance coeffs
        res.x = startPosition.x + centerPos.x * angle_cos - centerPos.y * angle_sin;
        res.y = startPosition.y + centerPos.x * angle_sin + centerPos.y * angle_cos;

        return res;
    }

    Vector3 GetQuadBezierPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        var a = 1 - t;
        return a * a * p0 + 2 * a * t * p1 + t * t * p2;
    }

    void PrepareCoords()
    {
        speedsByChordsLengths = new float[subdivs];
        Vector3 lastPoint = startPosition;
        //делим дугу на subdivs частей, в цикле находим координаты каждой точки
        for (int n = 0; n < subdivs; n++)
        {
            // Sampling t = (n+1)/subdivs makes chord 0 start at t = 0 and the last chord end at t
            // = 1.
            Vector3 currPos = GetQuadBezierPoint(startPosition, centerPos, targetPosition, (n + 1) / (float)subdivs);

            //определяем длину отрезка между 2 точками на кривой (между currPos и lastPoint).
            //Вектор currPos-lastPoint соответственно это вектор в направлении currPos, длинною, равной длине отрезка между currPos и lastPoint.
            var chordLength = (currPos - lastPoint).magnitude;
            //Добавляем полученное значение в массив со скоростями для отдельных отрезков
            speedsByChordsLengths[n] = chordLength;
            //Добавляем полученное значение к уже пройденному общему пути
            totalLength += chordLength;
            //Замещаем lastPoint текущим и переходим к следующей итерации
            lastPoint = currPos;
        }

        //Нормируем длины отрезков относительно средней длины отрезка, получая относительные скорости
        for (int n = 0; n < subdivs; n++)
        {
            // Divides by the mean chord length, so the entries average 1. When start equals end
            // every chord is 0 and the entries become NaN.
            speedsByChordsLengths[n] = speedsByChordsLengths[n] / totalLength * subdivs;
        }
    }

    float GetSpeedByCoordLength(float t)
    {
        // t 0.5 maps to 0.5*20-1 = 9, the chord ending at t 0.5. The clamp sends t below 0.1 to
        // chord 0 and t of 1.05 or more to chord 19.
        var subdivItemIndex = (int)(t * subdivs) - 1;
        subdivItemIndex = Mathf.Clamp(subdivItemIndex, 0, subdivs - 1);
        return speedsByChordsLengths[subdivItemIndex];
    }
}
