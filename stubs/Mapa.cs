// Stand-in for the map renderer and its messages. The renderer draws nothing: it keeps the maps,
// layers, polygons, legends, visibility, pins, zoom, framing and tap callback in memory, hands out
// identities, and lets a run raise a tap as the view would.
using System.Numerics;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Mapa.Mensagens;
using Solribex.Mapa.Mensagens.LayersImutaveis;
using Solribex.Mapa.Mensagens.LayersImutaveis.Dados;
using Solribex.Mapa.Mensagens.LayersMutaveis;
using Solribex.Mapa.Mensagens.LayersMutaveis.Dados;
using Solribex.Mapa.Mensagens.Mapas;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Mapa.Mensagens.Veiculos;
using Solribex.Mapa.Mensagens.Veiculos.Dados;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;

namespace Solribex.Mapa.Mensagens
{
    public enum LayerType
    {
        LayerPolygon,
        LayerMarkers,
    }

    public enum ImageType
    {
        Pin,
    }
}

namespace Solribex.Mapa.Mensagens.Marker
{
    internal static class Namespace;
}

namespace Solribex.Mapa.Mensagens.Mapas.Dados
{
    /// <summary>The view's map surface that the renderer draws on.</summary>
    public interface IMapa3DLight;

    public sealed record IdentidadeMapa(int Valor);

    public enum AvisosMapa
    {
        Ok,
        NaoEncontrado,
    }
}

namespace Solribex.Mapa.Mensagens.Mapas
{
    public sealed record CadastrarMapa(IMapa3DLight Mapa) : IMensagem<IdentidadeMapa?>;

    public sealed record DescadastrarMapa(IdentidadeMapa IdentidadeMapa) : IMensagem<AvisosMapa>;

    public sealed record RedesenharMapa(IdentidadeMapa IdentidadeMapa) : IMensagem<AvisosMapa>;

    public sealed record AlterarZoom(IdentidadeMapa IdentidadeMapa, bool Aproximar) : IMensagem<AvisosMapa>;

    public sealed record LigarPerspectiva(IdentidadeMapa IdentidadeMapa, bool Ligar) : IMensagem<AvisosMapa>;

    public sealed record AlterarVisibilidadeGrid(IdentidadeMapa IdentidadeMapa, bool Visivel, bool Rotulos) : IMensagem<AvisosMapa>;

    public sealed record DefinirClickCallback(IdentidadeMapa IdentidadeMapa, Action<Vector2> Callback) : IMensagem<AvisosMapa>;

    /// <summary>Fits the view to the rectangle.</summary>
    public sealed record EnquadrarMapa(IdentidadeMapa IdentidadeMapa, Rectangle2D Retangulo) : IMensagem<AvisosMapa>;
}

namespace Solribex.Mapa.Mensagens.LayersImutaveis.Dados
{
    public sealed record IdentidadeMapaLayerImutavel(IdentidadeMapa IdentidadeMapa, int Valor);
}

namespace Solribex.Mapa.Mensagens.LayersImutaveis
{
    public sealed record CadastrarLayerImutavel(IdentidadeMapa IdentidadeMapa, LayerType Tipo) : IMensagem<IdentidadeMapaLayerImutavel?>;

    public sealed record CadastrarPoligonoImutavel(IdentidadeMapaLayerImutavel Layer, Polygon2D Poligono, float Valor) : IMensagem<AvisosMapa>;

    public sealed record AlterarLegendaImutavel(IdentidadeMapaLayerImutavel Layer, LegendWithPaint Legenda) : IMensagem<AvisosMapa>;

    public sealed record AlterarVisibilidadeLayerImutavel(IdentidadeMapaLayerImutavel Layer, bool Visivel) : IMensagem<AvisosMapa>;
}

namespace Solribex.Mapa.Mensagens.LayersMutaveis.Dados
{
    public sealed record IdentidadeMapaLayerMutavel(IdentidadeMapa IdentidadeMapa, int Valor);

    public sealed record IdentidadeMapaLayerMutavelGeometria(IdentidadeMapaLayerMutavel Layer, int Valor);
}

namespace Solribex.Mapa.Mensagens.LayersMutaveis
{
    public sealed record CadastrarLayerMutavel(IdentidadeMapa IdentidadeMapa, LayerType Tipo) : IMensagem<IdentidadeMapaLayerMutavel?>;

    public sealed record CadastrarImagemMutavel(IdentidadeMapaLayerMutavel Layer, ImageType Tipo, Point2D Posicao, float Escala) : IMensagem<IdentidadeMapaLayerMutavelGeometria?>;

    public sealed record AlterarImagemMutavel(IdentidadeMapaLayerMutavelGeometria Geometria, ImageType Tipo, Point2D Posicao, float Escala) : IMensagem<AvisosMapa>;
}

namespace Solribex.Mapa.Mensagens.Veiculos.Dados
{
    public sealed record IdentidadeMapaVeiculo(IdentidadeMapa IdentidadeMapa, int Valor);
}

namespace Solribex.Mapa.Mensagens.Veiculos
{
    public sealed record SelecionarVeiculo(IdentidadeMapaVeiculo IdentidadeMapaVeiculo) : IMensagem<AvisosMapa>;
}

namespace Solribex.Mapa
{
    public sealed record Imagem(ImageType Tipo, Point2D Posicao, float Escala);

    /// <summary>A layer of a map: polygons with their values, or images.</summary>
    public sealed class Camada(object identidade, LayerType tipo)
    {
        public object Identidade => identidade;
        public LayerType Tipo => tipo;
        public bool Visivel { get; internal set; } = true;
        public LegendWithPaint? Legenda { get; internal set; }
        public List<(Polygon2D Poligono, float Valor)> Poligonos { get; } = [];
        public Dictionary<IdentidadeMapaLayerMutavelGeometria, Imagem> Imagens { get; } = [];
    }

    public sealed class MapaRenderizado(IdentidadeMapa identidade, IMapa3DLight vista)
    {
        public IdentidadeMapa Identidade => identidade;
        public IMapa3DLight Vista => vista;
        public bool GradeVisivel { get; internal set; }
        public bool Perspectiva { get; internal set; } = true;
        public int Zoom { get; internal set; }
        public int Redesenhos { get; internal set; }
        public Rectangle2D Enquadramento { get; internal set; }
        public IdentidadeMapaVeiculo? VeiculoSelecionado { get; internal set; }
        public List<Camada> Camadas { get; } = [];
        internal Action<Vector2>? AoTocar { get; set; }

        /// <summary>A tap on the map at a position in map metres, as the view reports it.</summary>
        public void Tocar(Vector2 posicao) => AoTocar?.Invoke(posicao);
    }

    /// <summary>The renderer: answers the map messages on the bus.</summary>
    public sealed class MapaEmMemoria
    {
        private readonly List<MapaRenderizado> mapas = [];
        private int ultimaIdentidade;

        public IReadOnlyList<MapaRenderizado> Mapas => mapas;

        public MapaRenderizado? MapaDe(IMapa3DLight vista) => mapas.Find(m => m.Vista == vista);

        public void Registrar(Bus bus)
        {
            bus.Registrar<CadastrarMapa>(m =>
            {
                var mapa = new MapaRenderizado(new IdentidadeMapa(++ultimaIdentidade), m.Mapa);
                mapas.Add(mapa);
                return mapa.Identidade;
            });
            bus.Registrar<DescadastrarMapa>(m => ComMapa(m.IdentidadeMapa, mapa => mapas.Remove(mapa)));
            bus.Registrar<RedesenharMapa>(m => ComMapa(m.IdentidadeMapa, mapa => mapa.Redesenhos++));
            bus.Registrar<AlterarZoom>(m => ComMapa(m.IdentidadeMapa, mapa => mapa.Zoom += m.Aproximar ? 1 : -1));
            bus.Registrar<LigarPerspectiva>(m => ComMapa(m.IdentidadeMapa, mapa => mapa.Perspectiva = m.Ligar));
            bus.Registrar<AlterarVisibilidadeGrid>(m => ComMapa(m.IdentidadeMapa, mapa => mapa.GradeVisivel = m.Visivel));
            bus.Registrar<DefinirClickCallback>(m => ComMapa(m.IdentidadeMapa, mapa => mapa.AoTocar = m.Callback));
            bus.Registrar<EnquadrarMapa>(m => ComMapa(m.IdentidadeMapa, mapa => mapa.Enquadramento = m.Retangulo));
            bus.Registrar<SelecionarVeiculo>(m => ComMapa(m.IdentidadeMapaVeiculo.IdentidadeMapa, mapa => mapa.VeiculoSelecionado = m.IdentidadeMapaVeiculo));

            bus.Registrar<CadastrarLayerImutavel>(m => NovaCamada(m.IdentidadeMapa, m.Tipo, new IdentidadeMapaLayerImutavel(m.IdentidadeMapa, ++ultimaIdentidade)));
            bus.Registrar<CadastrarPoligonoImutavel>(m => ComCamada(m.Layer, camada => camada.Poligonos.Add((m.Poligono, m.Valor))));
            bus.Registrar<AlterarLegendaImutavel>(m => ComCamada(m.Layer, camada => camada.Legenda = m.Legenda));
            bus.Registrar<AlterarVisibilidadeLayerImutavel>(m => ComCamada(m.Layer, camada => camada.Visivel = m.Visivel));

            bus.Registrar<CadastrarLayerMutavel>(m => NovaCamada(m.IdentidadeMapa, m.Tipo, new IdentidadeMapaLayerMutavel(m.IdentidadeMapa, ++ultimaIdentidade)));
            bus.Registrar<CadastrarImagemMutavel>(m =>
            {
                var geometria = new IdentidadeMapaLayerMutavelGeometria(m.Layer, ++ultimaIdentidade);
                return ComCamada(m.Layer, camada => camada.Imagens[geometria] = new(m.Tipo, m.Posicao, m.Escala)) == AvisosMapa.Ok ? geometria : null;
            });
            bus.Registrar<AlterarImagemMutavel>(m => ComCamada(m.Geometria.Layer, camada => camada.Imagens[m.Geometria] = new(m.Tipo, m.Posicao, m.Escala)));
        }

        private AvisosMapa ComMapa(IdentidadeMapa identidade, Action<MapaRenderizado> acao)
        {
            var mapa = mapas.Find(m => m.Identidade == identidade);
            if (mapa == null)
                return AvisosMapa.NaoEncontrado;
            acao(mapa);
            return AvisosMapa.Ok;
        }

        private AvisosMapa ComCamada(object identidade, Action<Camada> acao)
        {
            var camada = mapas.SelectMany(m => m.Camadas).FirstOrDefault(c => c.Identidade.Equals(identidade));
            if (camada == null)
                return AvisosMapa.NaoEncontrado;
            acao(camada);
            return AvisosMapa.Ok;
        }

        private T? NovaCamada<T>(IdentidadeMapa identidadeMapa, LayerType tipo, T identidade) where T : class =>
            ComMapa(identidadeMapa, mapa => mapa.Camadas.Add(new Camada(identidade, tipo))) == AvisosMapa.Ok ? identidade : null;
    }
}
