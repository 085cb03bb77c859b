/*
 * Turns a raster image into Rhino curves. Every image assignment saves a copy to a fresh temp
 * file, and that file's path becomes the source that Compute and UpdateBBOX load from. Compute
 * hands the reloaded picture to the static Vectorizer stages (Cleaning, then GetContour), turns
 * each returned segment into a Bezier or line curve, and maps the curves into plane units centred
 * on the origin with y flipped. UpdateBBOX builds the same centred rectangle for MeshImage.
 * Vectorizer settings and the cancel flag are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections;
using Rhino.Geometry;
using CurveHelpers;

namespace RhinoNestKernel.Raster2Vector
{
    public class Raster2Vector
    {
        /// <summary>
        /// Every Bitmap assignment replaces this, including the one Compute makes on each run, so
        /// after Compute it holds the reloaded copy rather than the image the caller passed in.
        /// </summary>
        private System.Drawing.Bitmap currentBitmap;    //待转换的图片
        private BoundingBox bounds;       //图片的BBOX        
        private int cleaningPixelCount;      //预处理去除小斑点
        private double cornerToleranceValue; //边角阈值
        private bool useCurveFitting;
        private List<Curve> curveList;       //矢量化后生成的曲线
        string imageFilePath;
        /// <summary>
        /// This is the only file the class deletes, and only after the next assignment has saved
        /// successfully; files named through ImageFile or the path constructor are never removed.
        /// </summary>
        string tempImagePath;  //上次保存的临时图片
        /// <summary>
        /// GetContour fills this with one ArrayList per group, each holding PathSegment arrays, as
        /// Compute casts them.
        /// </summary>
        ArrayList pathGroups;  //存储矢量曲线的点
        bool[,] pixelGrid;  //存储图片的像素
        Mesh meshCache;
        int smoothFactorValue; //平滑参数
        double toleranceValue; //拟合阈值
        EventHandler computeHandlers;
        EventHandler computeFinishHandlers;
        private double scaleFactor = 1;     //图片的比例系数(100/最大边长)
        public Raster2Vector() {
            if (!LicenseGate.IsLicensed)
              throw new LicenseException();
            SetDefaults();
        }
        public Raster2Vector(string fileToLoad) {
            if (!LicenseGate.IsLicensed)
              throw new LicenseException();
            var bitmap = new Bitmap(fileToLoad);
            // The setter points imageFilePath at a temp copy; the assignment below switches it
            // back to the caller's file, while the copy stays recorded as tempImagePath.
            Bitmap = new Bitmap(bitmap);
            double w = Bitmap.Width;
            double h = Bitmap.Height;
            // The longest side maps to 100: a 400×250 image gives 100/400 = 0.25.
            if (w > h) scaleFactor = 100 / w;
            else scaleFactor = 100 / h;
            bitmap.Dispose();
            imageFilePath = fileToLoad;
            SetDefaults();
        }
        public Raster2Vector(Image bmp) {
            if (!LicenseGate.IsLicensed)
              throw new LicenseException();
            Bitmap = new Bitmap(bmp);
            // The longest side maps to 100, as in the other constructors.
            if (Bitmap.Width > Bitmap.Height) scaleFactor = 100.0 / Bitmap.Width;
            else scaleFactor = 100.0 / Bitmap.Height;
            SetDefaults();
        }
        /// <summary>
        /// Compute raises this with null event arguments before any work, even when the run is
        /// later cancelled.
        /// </summary>
        public event EventHandler OnCompute {
            add { computeHandlers += value; }
            remove { computeHandlers -= value; }
        }

        /// <summary>
        /// Raised only when Compute reaches its end, not after a cancellation or an early return.
        /// </summary>
        public event EventHandler OnComputeFinish {
            add { computeFinishHandlers += value; }
            remove { computeFinishHandlers -= value; }
        }
        /// <summary>
        /// 导入的图片
        /// </summary>
        public Bitmap Bitmap {
            get { return currentBitmap; }
            // Every assignment saves the image to a fresh temp file, deletes the one saved before,
            // and Compute and UpdateBBOX reload from imageFilePath. The in-memory bitmap is
            // therefore not what gets vectorised unless it has been saved first.
            set {
                var path = GetTmpImagePath();
                currentBitmap = value;
                try {
                    //先保存到临时位置
                    currentBitmap.Save(path);
                    // If Save throws, currentBitmap already holds the new image while
                    // tempImagePath and imageFilePath still name the earlier file.
                    if (tempImagePath != null) System.IO.File.Delete(tempImagePath);
                    tempImagePath = path;
                    imageFilePath = path;
                    UpdateBBOX();
                }
                catch (Exception ex) {
                    throw new Exception("导入位图出错：" + ex.Message);
                }
            }
        }
        /// <summary>
        /// 矢量化生成的曲线
        /// </summary>
        public List<Curve> Curves {
            get { return curveList; }
        }

        public Mesh MeshImage {
            get {
                // UpdateBBOX returns without building a mesh when the image file is missing, so
                // this can still return null.
                if (meshCache == null) UpdateBBOX();
                return meshCache;
            }
        }
        /// <summary>
        /// 获取图片经过放大的比例系数
        /// </summary>
        public double Factor {
            get { return scaleFactor; }
            set { scaleFactor = value; }
        }
        public string ImageFile {
            get { return imageFilePath; }
            set {
                // A null, empty or missing path is ignored without an error and keeps the current
                // image.
                if (string.IsNullOrEmpty(value)) return;
                if (!System.IO.File.Exists(value)) return;
                try {
                    Bitmap = new Bitmap(value);
                }
                catch (Exception ex) {
                    throw new Exception("导入图片错误:" + ex.Message);
                }
                //计算最大尺寸为100个像素时的比例系数
                double w = Bitmap.Width;
                double h = Bitmap.Height;
                if (w > h) scaleFactor = 100 / w;
                else scaleFactor = 100 / h;
                // The setter pointed imageFilePath at a temp copy; restoring it here makes Compute
                // read the chosen file.
                imageFilePath = value;
                UpdateBBOX();
            }
        }
        /// <summary>
        /// 从图像中删除长度小于FilPixel的物体——预处理
        /// </summary>
        public int CleaningPixel {
            get { return cleaningPixelCount; }
            set { cleaningPixelCount = value; }
        }
        /// <summary>
        /// 拟合阈值
        /// </summary>
        public double Tolerance {
            get { return toleranceValue; }
            set { toleranceValue = value; }
        }
        public double CornerTolerance {
            get { return cornerToleranceValue; }
            set { cornerToleranceValue = value; }
        }
        public int SmoothFactor {
            get { return smoothFactorValue; }
            set { smoothFactorValue = value; }
        }
        public void Compute() {

          if (!LicenseGate.IsLicensed)
            throw new LicenseException();


            // Returns without raising either event when no image has been set, as after the
            // parameterless constructor.
            if (string.IsNullOrEmpty(imageFilePath)) return;
            //如果有其他订阅事件
            if (computeHandlers != null) {
                computeHandlers(this, null);
            }

            var crvs = new List<Curve>();
            //计算
            pathGroups = new ArrayList();
            // These static settings are shared by all instances, so they are copied on every run
            // to apply this instance's current values.
            Vectorizer.CleaningPixel = cleaningPixelCount;
            Vectorizer.CornerTolerance = cornerToleranceValue;
            Vectorizer.Tolerance = toleranceValue;
            Vectorizer.UseCurveFitting = useCurveFitting;
            //载入图像，对图片进行预处理
            // The picture is copied, with its resolution, and its file released before the Bitmap
            // setter deletes the temp file it may come from.
            Bitmap picture;
            using (var loaded = new Bitmap(imageFilePath)) {
                picture = new Bitmap(loaded);
                picture.SetResolution(loaded.HorizontalResolution, loaded.VerticalResolution);
            }
            // This also makes imageFilePath the new temp file, so later Compute calls read this
            // copy and not the path the caller supplied.
            Bitmap = picture;
            // Cleaning keeps the picture's pixel grid, so point coordinates come back in pixels;
            // each point is multiplied by factor here and every curve is then scaled by 1/factor,
            // which leaves it in pixel units. SmoothFactor must therefore be non-zero.
            pixelGrid = Vectorizer.Cleaning(Bitmap, smoothFactorValue);
            if (Vectorizer.CancelRequested) {
                // The existing list is emptied in place and the flag reset so the next Compute is
                // not cancelled at once; OnComputeFinish is not raised.
                curveList.Clear();
                Vectorizer.CancelRequested = false;
                return;
            }
            //获取图片的轮廓线
            Vectorizer.GetContour(pixelGrid, pathGroups);
            if (Vectorizer.CancelRequested) {
                curveList.Clear();
                Vectorizer.CancelRequested = false;
                return;
            }

            //重建列表
            curveList = new List<Curve>();

            if (pathGroups == null) return;
            //绘制曲线
            for (int i = 0; i < pathGroups.Count; i++) {
                var curList = (ArrayList)pathGroups[i];
                GraphicsPath gp = null;
                GraphicsPath tmpgp = null;
                for (int k = 0; k < curList.Count; k++) {
                    // The first segment list of a group becomes gp itself; each later one is built
                    // in tmpgp, appended to gp and disposed.
                    if (k == 0) {
                        gp = new GraphicsPath();
                        tmpgp = gp;
                    }
                    else {
                        tmpgp = new GraphicsPath();
                    }
                    var cornerList = (PathSegment[])curList[k];
                    // With the default 50, a point (3.2, 4) becomes (160, 200) and the 1/50 scale
                    // returns it to (3.2, 4).
                    float factor = smoothFactorValue;
                    var scale = Transform.Scale(Point3d.Origin, 1.0 / smoothFactorValue);
                    for (int j = 0; j < cornerList.Length; j++) {
                        // CreateControlPointCurve with four points gives a degree-3 curve on the
                        // same control points as the Bezier; other kinds use only their start and
                        // end points.
                        if (cornerList[j].Type == Vectorizer.SegmentKind.Cubic) {
                            //绘制贝塞尔曲线              
                            var crv = Curve.CreateControlPointCurve(new List<Point3d>() {
                  new Point3d(cornerList[j].StartPoint.X*factor,cornerList[j].StartPoint.Y*factor,0),
                  new Point3d(cornerList[j].MidPoint1.X*factor,cornerList[j].MidPoint1.Y*factor,0),
                  new Point3d(cornerList[j].MidPoint2.X*factor,cornerList[j].MidPoint2.Y*factor,0),
                  new Point3d(cornerList[j].EndPoint.X*factor,cornerList[j].EndPoint.Y*factor,0)
                });
                            crv.Transform(scale);
                            crvs.Add(crv);
                            tmpgp.AddBezier(
                                cornerList[j].StartPoint.X * factor,
                                cornerList[j].StartPoint.Y * factor,
                                cornerList[j].MidPoint1.X * factor,
                                cornerList[j].MidPoint1.Y * factor,
                                cornerList[j].MidPoint2.X * factor,
                                cornerList[j].MidPoint2.Y * factor,
                                cornerList[j].EndPoint.X * factor,
                                cornerList[j].EndPoint.Y * factor);
                        }
                        else {                                /*绘制直线*/
                            var crv = new LineCurve(new Line(
                              new Point3d(cornerList[j].StartPoint.X * factor, cornerList[j].StartPoint.Y * factor, 0),
                              new Point3d(cornerList[j].EndPoint.X * factor, cornerList[j].EndPoint.Y * factor, 0)
                              ));
                            crv.Transform(scale);
                            crvs.Add(crv);
                            tmpgp.AddLine(
                                cornerList[j].StartPoint.X * factor,
                                cornerList[j].StartPoint.Y * factor,
                                cornerList[j].EndPoint.X * factor,
                                cornerList[j].EndPoint.Y * factor);
                        }
                    }
                    if (k > 0 && gp != null && tmpgp != null) {
                        gp.AddPath(tmpgp, false);
                        tmpgp.Dispose();
                    }
                }
                gp?.Dispose();
            }
            if (curveList != null) {
                //镜像下边
                var mirrorTransform = Transform.Mirror(Point3d.Origin, Vector3d.YAxis);
                //求出平面尺寸
                var size = BitmapHelper.ConvertPixelToPlane(currentBitmap);
                //平面坐标系中图片的尺寸
                var realSize = currentBitmap.Size;
                // Shifting by minus half the plane size centres the curves on the origin, matching
                // the box UpdateBBOX builds from the same helper.
                var vec = new Vector3d(size.Width / -2.0, size.Height / -2.0, 0);
                //对画图平面的缩放倍数
                var modify = (double)size.Width / realSize.Width;

                // The order is scale, shift, then mirror: if a 200-pixel-wide image has a plane
                // width of 100, modify is 0.5, and pixel (200, 0) becomes (100, 0), then (50,
                // −h/2), then (50, h/2), the top-right corner of the box.
                foreach (var crv in crvs) {
                    crv.Transform(Transform.Scale(Plane.WorldXY, modify, modify, 1));
                    crv.Translate(vec);
                    crv.Transform(mirrorTransform);
                }
            }
            // The list is refilled in place so a reference taken during this run sees the final
            // curves.
            curveList.Clear();
            curveList.AddRange(crvs);
            if (computeFinishHandlers != null) {
                computeFinishHandlers(this, null);
            }
        }

        public void Cancel() {
            // Compute checks this static flag only after Cleaning and after GetContour, and only
            // resets it when it sees it there; it stops any instance's run.
            Vectorizer.CancelRequested = true;
        }
        /// <summary>
        /// 获取临时目录
        /// </summary>
        /// <returns></returns>
        private static string GetTmpImagePath() {
            // A new GUID gives a distinct name per call, so the file just saved never collides
            // with the earlier one being deleted.
            var filename = Guid.NewGuid().ToString() + ".bmp";
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), filename);
        }
        private void SetDefaults() {
            // Compute divides by SmoothFactor, so this must stay non-zero.
            smoothFactorValue = 50;
            cleaningPixelCount = 2;
            cornerToleranceValue = 1;
            toleranceValue = 0.2;
            useCurveFitting = true;
            curveList = new List<Curve>();
        }

        void UpdateBBOX() {
            // A null path also fails File.Exists, so bounds and meshCache keep their previous
            // values.
            if (!System.IO.File.Exists(imageFilePath)) return;
            using var picture = new Bitmap(imageFilePath);
            var size = BitmapHelper.ConvertPixelToPlane(picture);
            // The box is centred on the origin in plane units, the same frame Compute maps the
            // curves into.
            bounds = new BoundingBox(size.Width / -2.0, size.Height / -2.0, 0, size.Width / 2.0, size.Height / 2.0, 0);
            // The mesh covers the box with 10 by 10 faces.
            meshCache = Mesh.CreateFromPlane(Plane.WorldXY, new Interval(bounds.Min.X, bounds.Max.X), new Interval(bounds.Min.Y, bounds.Max.Y), 10, 10);
        }
    }
}
