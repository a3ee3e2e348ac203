/*
 * Builds graphic objects for the designer: two vector symbols parsed from embedded diagram XML,
 * and a small filled ellipse for nodes. Every property builds a new object on each read, and the
 * class holds no cache or fields. Callers therefore get independent instances that can be placed,
 * moved or changed without affecting any other result.
 */
using System.Data;
using System.Web;
using System.IO;
using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    public static class SymbolHelper
    {
        /// <summary>
        /// Turns an XML definition into a graphic object through the diagram library's stream
        /// reader. It then marks the object as not selectable, so it is shown but cannot be picked
        /// on its own by the user.
        /// </summary>
        static GraphicObject BuildObject(string definition)
        {
            // The text is encoded with the system's default code page before parsing. The embedded
            // definitions use only ASCII characters, so their bytes match on any ASCII-compatible
            // code page. A parse error is not caught here and reaches the caller of the property.
            GraphicObject gob = GraphicObject.FromXmlStream(new MemoryStream(System.Text.Encoding.Default.GetBytes(definition)));
            // Only the returned root object is changed; the child paths inside the definition are
            // left exactly as parsed.
            gob.CanSelect = false;
            return gob;
        }

        /// <summary>
        /// Returns a freshly parsed start symbol on every read. Because each read parses the whole
        /// XML again, a caller that keeps one result avoids repeating that work.
        /// </summary>
        public static GraphicObject Start
        {
            get
            {
                // The markup is a single GraphicSymbol made of filled paths whose Stroke holds a
                // null element, so the paths have no outline. Each path carries its own transform,
                // and the symbol's tooltip text is part of the parsed markup.
                return BuildObject(
@"
<idn:grapher xmlns:def=""Definitions"" xmlns:ref=""References"" xmlns=""ILOG.Diagrammer"" xmlns:idn=""www.ilog.com/diagramnet"">
<GraphicSymbol Name=""graphicSymbol10"" ToolTip=""Displays a Start element in a business process diagram."">
    <Objects>
      <Path Name=""path12"" FillMode=""Winding"" Fill=""Black"" Data=""M24.124 0C37.446 0 48.248 10.8 48.248 24.124C48.248 37.447 37.446 48.246 24.124 48.246C10.801 48.246 0 37.447 0 24.124C0 10.8 10.801 0 24.124 0z"" DataTransform=""translate(0,8.25) scale(0.8290156)"">
        <Stroke>
          <null xmlns="""" />
        </Stroke>
      </Path>
      <Path Name=""path13"" FillMode=""Winding"" Fill=""95, 113, 170"" Data=""M24.124 2.192C36.235 2.192 46.056 12.01 46.056 24.123C46.056 36.231 36.238 46.054 24.124 46.054C12.013 46.054 2.193001 36.236 2.193001 24.123C2.192 12.012 12.012 2.192 24.124 2.192z"" DataTransform=""translate(7.703539E-08,8.25) scale(0.8290156)"">
        <Stroke>
          <null xmlns="""" />
        </Stroke>
      </Path>
      <Path Name=""path14"" FillMode=""Winding"" Fill=""White"" Data=""M11.709 10.77L40.538 24.337C30.975 28.716 21.413 33.096 11.85 37.476C17.438 28.573 17.05 19.67 11.709 10.77z"" DataTransform=""translate(2.896191E-07,8.25) scale(0.8290155)"">
        <Stroke>
          <null xmlns="""" />
        </Stroke>
      </Path>
      <Path Name=""path15"" FillMode=""Winding"" Fill=""Black"" Data=""M16.307 15.035L36.504 24.538C29.803 27.606 23.105 30.675 16.405 33.743C20.321 27.507 20.048 21.271 16.307 15.035z"" DataTransform=""translate(1.483493E-06,8.250001) scale(0.8290155)"">
        <Stroke>
          <null xmlns="""" />
        </Stroke>
      </Path>
      <Path Name=""path16"" FillMode=""Winding"" Fill=""209, 209, 209"" Data=""M15.746 14.5L35.941 24.003C29.242 27.073 22.545 30.14 15.845 33.208C19.759 26.972 19.487 20.735 15.746 14.5z"" DataTransform=""translate(2.119276E-07,8.25) scale(0.8290156,0.8290155)"">
        <Stroke>
          <null xmlns="""" />
        </Stroke>
      </Path>
      <Path Name=""path17"" FillMode=""Winding"" Fill=""0, 136, 55"" Data=""M15.95 14.856L36.145 24.359C29.446 27.427 22.749 30.499 16.048 33.565C19.963 27.331 19.69 21.093 15.95 14.856z"" DataTransform=""translate(-4.989813E-07,8.249999) scale(0.8290156)"">
        <Stroke>
          <null xmlns="""" />
        </Stroke>
      </Path>
    </Objects>
</GraphicSymbol>
</idn:grapher>
");

            }

        }

        /// <summary>
        /// Follows the same pattern as Start: a new parse on each read gives an independent,
        /// non-selectable symbol, and its markup tooltip describes a Result element.
        /// </summary>
        public static GraphicObject Exit
        {
            get
            {
                // Like Start, every path here is fill-only with a null stroke. The definition is
                // parsed as one stream, so a problem anywhere in it means the property returns no
                // object.
                return BuildObject(
@"
<idn:grapher xmlns:def=""Definitions"" xmlns:ref=""References"" xmlns=""ILOG.Diagrammer"" xmlns:idn=""www.ilog.com/diagramnet"">
<GraphicSymbol Name=""graphicSymbol15"" ToolTip=""Displays a Result element in a business process diagram."">
        <Objects>
          <Path Name=""path86"" FillMode=""Winding"" Fill=""Black"" Data=""M24.125 0C37.447 0 48.249 10.8 48.249 24.123C48.249 37.446 37.447 48.247 24.125 48.247C10.801 48.247 0 37.446 0 24.123C0 10.8 10.801 0 24.125 0z"" DataTransform=""scale(0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path87"" FillMode=""Winding"" Fill=""95, 113, 170"" Data=""M24.124 2.193C36.235 2.193 46.056 12.011 46.056 24.123C46.056 36.235 36.238 46.054 24.124 46.054C12.014 46.054 2.193001 36.236 2.193001 24.123C2.193 12.012 12.012 2.193 24.124 2.193z"" DataTransform=""translate(7.703539E-08,7.703539E-08) scale(0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path88"" FillMode=""Winding"" Fill=""Black"" Data=""M25.553 10.562L25.553 31.83L11.986 31.83L11.986 10.562L25.553 10.562z"" DataTransform=""translate(2.964791E-07,-7.698317E-07) scale(0.8290156,0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path89"" FillMode=""Winding"" Fill=""Black"" Data=""M28.989 13.793L28.989 35.062L15.424 35.062L15.424 13.793L28.991 13.793L28.989 13.793z"" DataTransform=""translate(-3.953054E-08,-4.79793E-07) scale(0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path90"" FillMode=""Winding"" Fill=""Black"" Data=""M32.004 16.87L32.004 38.14L18.438 38.14L18.438 16.87L32.004 16.87z"" DataTransform=""translate(1.674602E-06,-3.8986E-07) scale(0.8290155,0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path91"" FillMode=""Winding"" Fill=""Black"" Data=""M21.223 26.695L26.55 22.326L26.55 25.967L40.844 25.967L40.844 27.693L26.587 27.693L26.587 31.141L21.223 26.695z"" DataTransform=""translate(-1.607056E-06,2.90634E-06) scale(0.8290156,0.8290154)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path92"" FillMode=""Winding"" Fill=""209, 209, 209"" Data=""M24.972 10.107L24.972 31.376L11.405 31.376L11.405 10.107L24.972 10.107z"" DataTransform=""translate(-1.274787E-06,-3.905604E-07) scale(0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path93"" FillMode=""Winding"" Fill=""209, 209, 209"" Data=""M28.408 13.338L28.408 34.607L14.843 34.607L14.843 13.338L28.41 13.338L28.408 13.338z"" DataTransform=""translate(4.447186E-07,-1.488911E-06) scale(0.8290156,0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path94"" FillMode=""Winding"" Fill=""209, 209, 209"" Data=""M31.423 16.416L31.423 37.686L17.857 37.686L17.857 16.416L31.423 16.416z"" DataTransform=""translate(3.444262E-07,-4.787991E-07) scale(0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path95"" FillMode=""Winding"" Fill=""209, 209, 209"" Data=""M20.641 26.241L25.968 21.872L25.968 25.512L40.261 25.512L40.261 27.238L26.006 27.238L26.006 30.686L20.641 26.241z"" DataTransform=""translate(3.231426E-06,1.111614E-06) scale(0.8290154,0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path96"" FillMode=""Winding"" Fill=""White"" Data=""M25.281 10.343L25.281 31.612L11.713 31.612L11.713 10.343L25.281 10.343z"" DataTransform=""translate(6.482198E-07,1.000374E-06) scale(0.8290155)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path97"" FillMode=""Winding"" Fill=""95, 113, 170"" Data=""M23.517 12.068L23.517 29.887L13.477 29.887L13.477 12.068L23.519 12.068L23.517 12.068z"" DataTransform=""translate(8.439065E-08,-1.800596E-07) scale(0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path98"" FillMode=""Winding"" Fill=""White"" Data=""M28.716 13.575L28.716 34.844L15.151 34.844L15.151 13.575L28.718 13.575L28.716 13.575z"" DataTransform=""translate(-3.945784E-07,-1.269383E-06) scale(0.8290156,0.8290157)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path99"" FillMode=""Winding"" Fill=""95, 113, 170"" Data=""M26.954 15.299L26.954 33.12L16.913 33.12L16.913 15.299L26.954 15.299z"" DataTransform=""translate(2.218509E-07,-1.484947E-06) scale(0.8290156,0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path100"" FillMode=""Winding"" Fill=""White"" Data=""M31.732 16.652L31.732 37.923L18.166 37.923L18.166 16.652L31.732 16.652z"" DataTransform=""translate(-1.239762E-06,5.930129E-07) scale(0.8290156,0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path101"" FillMode=""Winding"" Fill=""95, 113, 170"" Data=""M29.969 18.377L29.969 36.197L19.929 36.197L19.929 18.377L29.969 18.377z"" DataTransform=""translate(1.602249E-06,-8.079117E-07) scale(0.8290155,0.8290156)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
          <Path Name=""path102"" FillMode=""Winding"" Fill=""White"" Data=""M20.95 26.477L26.277 22.108L26.277 25.748L40.571 25.748L40.571 27.475L26.314 27.475L26.314 30.923L20.95 26.477z"" DataTransform=""translate(1.13391E-06,-3.171453E-06) scale(0.8290155,0.8290157)"">
            <Stroke>
              <null xmlns="""" />
            </Stroke>
          </Path>
        </Objects>
      </GraphicSymbol>
</idn:grapher>
");
            }

        }

        /// <summary>
        /// Builds a new dark gray ellipse in code on each read. Unlike the XML symbols, it never
        /// passes through BuildObject, so CanSelect is not set to false here.
        /// </summary>
        public static GraphicObject InputNode
        {
            get
            {
                Basic2DShape shape = new Basic2DShape();
                shape.ShapeType = Basic2DShapeType.Ellipse;
                // Equal width and height (10 by 10) combined with the Ellipse shape type give a
                // circle 10 units across.
                shape.Size = new Size2D(10, 10);
                // A System.Drawing color is wrapped in the library's solid fill; no stroke is set
                // here, so the outline is whatever Basic2DShape uses by default.
                shape.Fill = new SolidFill(System.Drawing.Color.DarkGray);
                return shape;
            }
        }

        /// <summary>
        /// Output nodes look the same as input nodes. Because InputNode constructs a new shape on
        /// each read, this returns a separate object and never one shared with an input node.
        /// </summary>
        public static GraphicObject OutputNode
        {
            get { return InputNode; }
        }
    }
}
