/*
 * Builds the text header blocks of a data file, writing each field as one line ended by CRLF.
 * ProData and DataPipe are structs whose setDefault fills every field with fixed label text, and
 * whose totalStr joins the fields in a fixed order. That order in totalStr, not the assignment
 * order in setDefault, decides the line order. Being value types, a copy is changed separately
 * from the original, except for DataPipe's pipe array, which all copies share.
 */
using System.Windows;

namespace TELLEVIK.Models.FileFormat
{
    public class FileStructure
    {
        /// <summary>
        /// This is appended after every field, including the last, so each block ends with a line
        /// break and blocks can be joined directly.
        /// </summary>
        public const string endstr = "\r\n";
        public FileStructure()
        {
        }
        public struct ProData
        {
            public string headinfo;
            public string format;
            public string site;
            public string date;
            public string unit;
            public string person;
            public string inst;
            public string soft;
            public string pileid;
            public string temp0;
            public string temp1;
            public string temp2;
            public string temp3;
            public string temp4;
            public string temp5;
            public string temp6;



            public string totalStr()
            {
                // Produces 16 lines in this order: headinfo, format, site, date, unit, person,
                // inst, soft, pileid, then temp0 to temp6. Here pileid follows soft, although
                // setDefault assigns it before inst. A null field concatenates as an empty string,
                // so a ProData never given values yields 16 bare CRLF lines.
                return headinfo + endstr + format + endstr + site + endstr + date + endstr + unit + endstr +
                    person + endstr + inst + endstr + soft + endstr+pileid+endstr + temp0 + endstr + temp1 + endstr + temp2 + endstr +
                        temp3 + endstr + temp4 + endstr + temp5 + endstr + temp6 + endstr;
            }
            public void setDefault()
            {
                headinfo = "WHRSM_CrsHlDat_DatFormat:";
                format = "Format   :IXREMEX_CrsHl_000";
                site = "SITE     :";
                date = "DATE     :";
                unit = "UNIT     :";
                person = "PERSON   :";
                pileid = "PILEID   :";
                inst = "INST     :";
                soft = "SOFT     :";
                temp0 = "m_holeID :";
                temp1 = "m_holeHeight :";
                temp2 = "m_holeDepth  :";
                temp3 = "m_holeX      :";
                temp4 = "m_holeY      :";
                temp5 = "m_holeDate  :";
                temp6 = "m_standard  :";

            }
        }
        public struct DataPipe
        {
            public string headinfo;  //头部信息
            public string pileD; //桩径
            public string pilelen;  //桩长
            public string pipel;  //声测管埋设长度
            public string pipev;   //声测管埋设倾角
            public string pipew;  //管外壁距桩身钢筋笼外侧距离构造长度
            public string piped;  //声测管内径
            public string sensord;  //换能器外径
            public string aporedeg;  //声测管开孔旋转角度
            public string temp0;
            public string temp1;
            public string temp2;
            public string temp3;
            public string temp4;
            public string temp5;
            public string pipenum;//声测管数量
            public string[] pipe;  //声测管  1-2 2-3 3-4 4-1 1-3 2-4 3-1 4-2

            public string totalStr()
            {
                // Produces 24 lines: the 16 named fields ending with pipenum, then pipe[0] to
                // pipe[7]. pipe must refer to an array of at least 8 elements, or the indexing
                // throws.
                return headinfo + endstr + pileD + endstr + pilelen + endstr + pipel + endstr +
                        pipev + endstr + pipew + endstr + piped + endstr + sensord + endstr + aporedeg + endstr +
                         temp0 + endstr + temp1 + endstr + temp2 + endstr + temp3 + endstr + temp4 + endstr + temp5 + endstr + pipenum + endstr +
                         pipe[0] + endstr + pipe[1] + endstr +
                         pipe[2] + endstr + pipe[3] + endstr +
                         pipe[4] + endstr + pipe[5] + endstr +
                         pipe[6] + endstr + pipe[7] + endstr;
            }
            public void setDefault()
            {
                headinfo = "WHRSM_CrsHlDat_PilePipePara:"; //头部信息
                pileD = "PILED   m:"; //桩径
                pilelen = "PILELen m:";  //桩长
                pipel = "PILEL   m:";  //声测管埋设长度
                pipev = "PIPEV m/s:";   //声测管埋设倾角
                pipew = "PIPEW  mm:";  //管外壁距桩身钢筋笼外侧距离构造长度
                piped = "PIPED  mm:";  //声测管内径
                sensord = "SENSORDmm:";  //换能器外径
                aporedeg = "APoreDeg :";  //声测管开孔旋转角度
                temp0 = "DIRECTION :";
                temp1 = "TEMP     :********";
                temp2 = "TEMP     :********";
                temp3 = "TEMP     :********";
                temp4 = "TEMP     :********";
                temp5 = "TEMP     :********";
                pipenum = "PIPENUM  :";//声测管数量
                //声测管  1-2 2-3 3-4 4-1 1-3 2-4 3-1 4-2
                for (int i = 0; i < 8; i++)
                {
                    // The loop writes into pipe but does not create it, so pipe must already refer
                    // to an array of at least 8 elements before setDefault is called; in a default
                    // struct it is null.
                    pipe[i] = "Pipe*    :********";
                }

            }
        }
    }
}
