/*
 * Unwarps a curved region strip by strip, running each warp on its own thread. transformImg packs
 * each neighbouring pair of lines into a paraObject with the four sides, the strip size and a
 * private clone of the source, then starts a thread for it. Each thread warps its clone, disposes
 * it, and stores the strip in littleObjBmpList under lockObj, keyed by pair index. The calling
 * thread polls until every strip has arrived. genBmp then draws the strips in key order and
 * disposes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DllImageLoad;
using DllBasicStruct;
using System.Collections;
using System.Threading;

namespace DllImageUtil
{
    /// <summary>
    /// Inputs for one worker. l1 and l2 join the p1 ends and the p2 ends of two neighbouring lines,
    /// l3 and l4 are those lines, and width and height give the strip size. id is the pair index
    /// used as the result key, and bmp is a clone that the worker disposes.
    /// </summary>
    class paraObject
    {
        public int id;
        public Line1 l1;
        public Line1 l2;
        public Line1 l3;
        public Line1 l4;
        public int width;
        public int height;
        public Bitmap bmp;
    }
    public class MultiTransformCurveImage_multhread
    {
        private List<Line1> lineList;
        private Bitmap bmp;
        private int lineDistance;
        /// <summary>
        /// Pair index (boxed int) to warped Bitmap; filled by worker threads and read by the
        /// calling thread after the wait.
        /// </summary>
        private Hashtable littleObjBmpList = new Hashtable();
        /// <summary>
        /// Guards Add on littleObjBmpList, which several workers may call at the same time.
        /// </summary>
        private object lockObj = new object();
        public MultiTransformCurveImage_multhread(Bitmap bmp, List<Line1> lineList ,int lineDistance)
        {
            this.bmp = bmp;
            this.lineList = lineList;
            this.lineDistance = lineDistance;
        }
        public Bitmap transformImg()
        {
            int maxheight = this.getMaxHeight();
            // The table holds the strips of one call only.
            littleObjBmpList.Clear();
            // count is the number of threads started, and so the number of strips the wait below
            // expects.
            int count = 0;
            for (int i = 0; i < lineList.Count - 1; i++)
            {
                count++;
                Line1 frmPreLine = lineList[i];
                Line1 frmLineNext = lineList[i + 1];
                Line1 tmpV_Left = new Line1(frmPreLine.p1, frmLineNext.p1);
                Line1 tmpV_Right = new Line1(frmPreLine.p2, frmLineNext.p2);
                paraObject obj = new paraObject();
                obj.width = lineDistance;
                obj.height = maxheight;
                obj.l1 = tmpV_Left;
                obj.l2 = tmpV_Right;
                obj.l3 = frmPreLine;
                obj.l4 = frmLineNext;
                // Each worker gets its own clone, so no two threads read the same Bitmap object.
                obj.bmp = (Bitmap)bmp.Clone();
                obj.id = i;
                this.startThread(obj);
            }

            // Waits in 1 ms sleeps with no timeout; it returns only after every started worker has
            // added its strip.
            while (littleObjBmpList.Count < count)
            {
                Thread.Sleep(1);
            }

            Bitmap resultBmp = this.genBmp(littleObjBmpList, maxheight);
            return resultBmp;
        }

        /// <summary>
        /// One dedicated thread per strip at highest priority; threads are not joined, because
        /// completion is detected through the table count.
        /// </summary>
        private void startThread(paraObject obj)
        {
            ParameterizedThreadStart objPrmThreadDelegate = new ParameterizedThreadStart(executeTransform); //delegate   
            Thread objParamThread = new Thread(objPrmThreadDelegate); //create thread object 
            objParamThread.Priority = System.Threading.ThreadPriority.Highest;
            objParamThread.Start(obj); //starts the thread
        }
        /// <summary>
        /// Runs on a worker thread. It passes l1 and l2 as the sides walked per column and l3 and
        /// l4 as those walked per row, frees the clone, then publishes the strip under the lock.
        /// </summary>
        private void executeTransform(object obj1)
        {
            paraObject obj = (paraObject)obj1;
            Line1 tmpV_Left = obj.l1;
            Line1 tmpV_Right = obj.l2;
            Line1 frmPreLine = obj.l3;
            Line1 frmLineNext = obj.l4;
            int tmpDistance = obj.width;
            int maxheight = obj.height;

            Bitmap tmpBmp = obj.bmp;
            TransformNormalImgToWarpImg tmpTransformClass = new TransformNormalImgToWarpImg(tmpV_Left, tmpV_Right, frmPreLine, frmLineNext, tmpDistance, maxheight);
            Bitmap img =(Bitmap)tmpTransformClass.transformImg(tmpBmp);
            tmpBmp.Dispose();
            lock (lockObj)
            {
                // Hashtable.Add throws on a duplicate key; the ids differ because each comes from
                // a different loop index.
                littleObjBmpList.Add(obj.id, img);
            }            
        }

        /// <summary>
        /// Draws the strips side by side for keys 0..n-1. x serves as the running horizontal
        /// offset. The output height is the tallest line span from getMaxHeight, and strips taller
        /// than that are clipped.
        /// </summary>
        private Bitmap genBmp(Hashtable bmpList,int lheight)
        {
            int x = 0;
            int width = this.getTotalWidth(bmpList);
            Bitmap bmp = new Bitmap(width, lheight);
            Graphics gr = Graphics.FromImage(bmp);
            object[] bmpKeyindex = new object[littleObjBmpList.Count];
            for (int i = 0; i < bmpKeyindex.Length; i++)
            {
                Point posLT = new Point(x, 0);
                // The table is indexed with a boxed int that matches the int ids stored by the
                // workers. Strips are therefore drawn in pair order, whatever order the threads
                // finished in.
                Bitmap btm = (Bitmap)littleObjBmpList[i];
                gr.DrawImage(btm, posLT);
                x += btm.Width;
                btm.Dispose();
            }
            gr.Dispose();

            return bmp;
        }

        /// <summary>
        /// Sums the widths of strips 0 to n-1 so the canvas fits all of them side by side.
        /// </summary>
        private int getTotalWidth(Hashtable bmpList)
        {
            object[] bmpKeyindex = new object[littleObjBmpList.Count];
            littleObjBmpList.Keys.CopyTo(bmpKeyindex, 0);
            int result = 0;
            for (int i = 0; i < bmpKeyindex.Length; i++)
            {
                Bitmap btm = (Bitmap)littleObjBmpList[i];
                result += btm.Width;
            }

            return result;
        }

        /// <summary>
        /// Largest |p2.Y - p1.Y| over all lines, truncated to int; 0 for an empty list.
        /// </summary>
        private int getMaxHeight()
        {
            int height = 0;
            for (int i = 0; i < lineList.Count; i++)
            {
                Line1 leftLine = lineList[i];
                int tmpHeight = (int)Math.Abs(leftLine.p2.Y - leftLine.p1.Y);
                if (height < tmpHeight)
                {
                    height = tmpHeight;
                }
            }
            return height;
        }

        /// <summary>
        /// Mean X gap between the p2 ends of consecutive lines, using integer division; needs at
        /// least two lines for a non-zero divisor.
        /// </summary>
        private int getAvgWidth()
        {
            int width = 0;
            for (int i = 1; i < lineList.Count; i++)
            {
                Line1 prevLeftLine = lineList[i - 1];
                Line1 leftLine = lineList[i];

                int tmpwidth = (int)Math.Abs(leftLine.p2.X - prevLeftLine.p2.X);
                width += tmpwidth;
            }
            return width / (lineList.Count - 1);
        }
    }
}
