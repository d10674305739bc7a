/*
 * Backs a work-map screen. Once a 3D map surface is assigned, it registers a map over the bus,
 * configures the map and loads the job's continuous telemetry as polygons, then checks that work
 * sessions exist. Each telemetry section becomes a metre-based polygon stored both in a list and
 * in a k-d tree keyed by its list index, so a map click can find the polygon under the cursor and
 * show its speed and line distance. Two hidden polygon layers hold the same polygons, one coloured
 * by line distance and one by speed; switching sensor changes which layer is visible and reapplies
 * the selected legend. Code that touches bound properties first switches back to the captured
 * synchronization context, and the map is unregistered when the run finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao;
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
using Solribex.Maquina.Cadastro.ModeloAplicacao;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioControlador.Controladores;
using Solribex.Maquina.Cadastro.ServicoAplicacao;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.Sensores;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes;
using Solribex.Maquina.Mensagens;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Mathematics.Infraestrutura.KDTree;
using Solribex.Mathematics.Infraestrutura.KDTree.Constrained.DoublePrecision;
using Solribex.Mathematics.Model;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;
using Solribex.Presentation.View;
using Solribex.Threading;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho
{
    public partial class ModeloApresentacaoMapaTrabalho
        : ModeloApresentacaoControladorVeiculoIdentidade, IDisposable
    {
        #region Fields

        private IMapa3DLight? mapa3DInterface;
        /// <summary>
        /// Set by CadastrarMapa and null until the map is registered or when registration fails;
        /// most methods return early or skip their work while it is null.
        /// </summary>
        private IdentidadeMapa? identidadeMapa;
        /// <summary>
        /// Slot 0 holds the line-distance polygon layer and slot 1 the speed layer, matching the
        /// order of Sensores; a slot stays null if its layer could not be created.
        /// </summary>
        private readonly IdentidadeMapaLayerImutavel[] identidadeLayers = new IdentidadeMapaLayerImutavel[2];
        /// <summary>
        /// The marker layer and its single pin are both null until telemetry has loaded, which
        /// makes On3DMapClick ignore clicks before then.
        /// </summary>
        private IdentidadeMapaLayerMutavel? layerPins;
        private IdentidadeMapaLayerMutavelGeometria? pin;

        /// <summary>
        /// Telemetry sections in load order; each item's index is the ID stored with its polygon in
        /// kdTree, so a neighbour's ID indexes straight back into this list.
        /// </summary>
        private readonly List<DadosTelemetria> dadosTelemetrias = [];
        /// <summary>
        /// Legend data per layer slot, built from all loaded telemetry; a null entry for the
        /// current slot makes TaskAlterarLegenda do nothing.
        /// </summary>
        private readonly DadosLegenda[] dadosLegenda = new DadosLegenda[2];
        private readonly TreeNode2D<PolygonKdTreeElement> kdTree = new(24);
        /// <summary>
        /// Taken from the first section that has geometry and reused for every later conversion, so
        /// all polygons share one UTM frame.
        /// </summary>
        private UtmZoneRelative? zone;
        /// <summary>
        /// Union of the bounds of every loaded telemetry polygon.
        /// </summary>
        private Rectangle2D telemetryBounds = Rectangle2D.Zero;
        private Rectangle2D contourBounds = Rectangle2D.Zero;

        /// <summary>
        /// Slot of the layer currently shown; it starts at 0, the line-distance layer, which
        /// matches the default SensorAtual.
        /// </summary>
        private int currentLayer;
        /// <summary>
        /// Raised or lowered by one after each completed zoom command, with no limits applied.
        /// </summary>
        private int zoomLevel;

        #endregion

        #region Properties

        public ModeloApresentacaoMapaTrabalho(
            Bus bus,
            MessageDialog messageDialog,
            OpenShapeFileDialog openShapeFileDialog,
            SynchronizationContext synchronizatonContext,
            NavigationController navigationController)
            : base(bus, messageDialog, openShapeFileDialog, synchronizatonContext, navigationController)
        {
            ComandoEnquadrarView = new SynchronizedCommand(TaskEnquadrarView);
            ComandoZoomIn = new SynchronizedCommand(TaskZoomIn);
            ComandoZoomOut = new SynchronizedCommand(TaskZoomOut);
        }

        private ICommand comandoEnquadrarView = null!;

        public ICommand ComandoEnquadrarView
        {
            get => comandoEnquadrarView;
            // Like the other setters here, it raises PropertyChanged only when the value really
            // changes; assigning the same command instance does nothing.
            set
            {
                if (Equals(comandoEnquadrarView, value))
                    return;
                comandoEnquadrarView = value;
                OnPropertyChanged(nameof(ComandoEnquadrarView));
            }
        }

        private ICommand comandoZoomIn = null!;

        public ICommand ComandoZoomIn
        {
            get => comandoZoomIn;
            set
            {
                if (Equals(comandoZoomIn, value))
                    return;
                comandoZoomIn = value;
                OnPropertyChanged(nameof(ComandoZoomIn));
            }
        }

        private ICommand comandoZoomOut = null!;

        public ICommand ComandoZoomOut
        {
            get => comandoZoomOut;
            set
            {
                if (Equals(comandoZoomOut, value))
                    return;
                comandoZoomOut = value;
                OnPropertyChanged(nameof(ComandoZoomOut));
            }
        }

        private float velocidade;
        public float Velocidade
        {
            get => velocidade;
            set
            {
                if (velocidade == value)
                    return;
                velocidade = value;
                OnPropertyChanged(nameof(Velocidade));
            }
        }

        private float distanciaLinha;
        public float DistanciaLinha
        {
            get => distanciaLinha;
            set
            {
                if (distanciaLinha == value)
                    return;
                distanciaLinha = value;
                OnPropertyChanged(nameof(DistanciaLinha));
            }
        }

        private bool carregando;
        public bool Carregando
        {
            get => carregando;
            set
            {
                if (carregando == value)
                    return;
                carregando = value;
                OnPropertyChanged(nameof(Carregando));
            }
        }

        private bool popupIsVisible;
        public bool PopupIsVisible
        {
            get => popupIsVisible;
            set
            {
                if (popupIsVisible == value)
                    return;
                popupIsVisible = value;
                OnPropertyChanged(nameof(PopupIsVisible));
            }
        }

        private ReadOnlyCollection<ColorRange> ranges = new List<ColorRange>().AsReadOnly();
        public ReadOnlyCollection<ColorRange> Ranges
        {
            get => ranges;
            set
            {
                if (Equals(ranges, value))
                    return;
                ranges = value;
                OnPropertyChanged(nameof(Ranges));
            }
        }

        /// <summary>
        /// Legend options offered to the view; LegendaAtual holds one of them and is passed to
        /// DadosLegenda.GetLegenda to pick the range set.
        /// </summary>
        private ReadOnlyCollection<string> legendas = new List<string>() {StringsNavegacao.LegendaQuebrasNaturais, StringsNavegacao.LegendaQuantis, StringsNavegacao.LegendaIntervalosIguais, StringsNavegacao.LegendaDesvioPadrao, StringsNavegacao.Telemetria }.AsReadOnly();
        public ReadOnlyCollection<string> Legendas
        {
            get => legendas;
            set
            {
                if (Equals(legendas, value))
                    return;
                legendas = value;
                OnPropertyChanged(nameof(Legendas));
            }
        }

        /// <summary>
        /// Order matters: TaskAlterarSensor turns the selected entry's index into a layer slot, so
        /// entry 0 must stay line distance and entry 1 speed, as in the CarregarLayer calls.
        /// </summary>
        private ReadOnlyCollection<string> sensores = new List<string>() { StringsNavegacao.DistanciaDaLinha, StringsNavegacao.VelocidadeNormal }.AsReadOnly();
        public ReadOnlyCollection<string> Sensores
        {
            get => sensores;
            set
            {
                if (Equals(sensores, value))
                    return;
                sensores = value;
                OnPropertyChanged(nameof(Sensores));
            }
        }

        private string legendaAtual = StringsNavegacao.LegendaQuebrasNaturais;
        public string LegendaAtual
        {
            get => legendaAtual;
            set
            {
                if (string.Equals(legendaAtual, value, StringComparison.Ordinal))
                    return;
                legendaAtual = value;
                OnPropertyChanged(nameof(LegendaAtual));
            }
        }

        private string sensorAtual = StringsNavegacao.DistanciaDaLinha;
        public string SensorAtual
        {
            get => sensorAtual;
            set
            {
                if (string.Equals(sensorAtual, value, StringComparison.Ordinal))
                    return;
                sensorAtual = value;
                OnPropertyChanged(nameof(SensorAtual));
            }
        }

        public IMapa3DLight? Mapa3DInterface
        {
            get => mapa3DInterface;
            set
            {
                if (Equals(mapa3DInterface, value))
                    return;

                mapa3DInterface = value;
                OnPropertyChanged(nameof(Mapa3DInterface));

                // Loading runs on a pool thread while Carregando is true; every step needs the map
                // identity from CadastrarMapa, so a failed registration skips straight to clearing
                // Carregando.
                if (mapa3DInterface != null)
                {
                    Carregando = true;
                    Task.Run(
                        async () =>
                        {
                            if (await CadastrarMapa())
                            {
                                if (identidadeMapa != null)
                                {
                                    await Bus.Send(new AlterarVisibilidadeGrid(identidadeMapa, true,false)).NoSync();

                                    // Camera and contour are set up first, then telemetry, whose
                                    // layers and pin need the registered map; the view is framed
                                    // last, after everything has been drawn.
                                    await ConfigurarCamara();
                                    await DesenharContorno();
                                    await PrencherTelemetriasContinuas();

                                    await TaskEnquadrarView();
                                }
                            }

                            // Returns to the captured context before Carregando changes and any
                            // popup is raised, since both reach the view.
                            await ContextSwitcher.SwitchTo(SynchronizationContext);
                            Carregando = false;

                            // Without a work identity, PrencherTelemetriasContinuas has already
                            // returned early and the session query below cannot be built, so an
                            // error is shown instead.
                            if (ModeloControlador.SessaoDoDispositivo.Comando.IdentidadeTrabalho == null)
                            {
                                ShowPopupErro?.Invoke(this,
                                   (StringsNavegacao.Erro,
                                     StringsNavegacao.IdentidadeDoTrabalhoInvalida));
                                return;
                            }

                            // Requests sessions for this job under the navigation application
                            // type; the returned data is discarded and only a failed lookup is
                            // reported, as a warning.
                            var obterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao = new ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao(
                                                            ModeloControlador.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                                                            new IdentidadeTrabalhoPorAplicacao(
                                            ModeloControlador.SessaoDoDispositivo.Comando.IdentidadeTrabalho,
                                            FabricaIdentidadeTipoAplicacao.Navegacao),
                                                            0,
                                                            100,
                                                            false);

                            var consulta2 = await Bus.Send(obterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao);

                            if (!consulta2.TryGetValue(out _, out _))
                            {
                                ShowPopupErro?.Invoke(this, (StringsNavegacao.Warning, StringsNavegacao.SessoesDeTrabalhoNaoEncontradas));
                            }
                        }
                    );
                }
            }
        }

        #endregion

        #region Methods

        public async Task TaskAlterarLegenda()
        {
            // Switches first because Ranges is bound to the view and this method is also reached
            // from pool threads, as in PrencherTelemetriasContinuas.
            await ContextSwitcher.SwitchTo(SynchronizationContext);

            // Before telemetry has loaded there is no legend data, so choosing a legend then has
            // no effect.
            if (dadosLegenda[currentLayer] == null)
            {
                return;
            }

            // The legend panel shows only the visible layer's ranges, but every existing layer
            // below receives the chosen legend, so hidden layers are already up to date when
            // shown.
            Ranges = dadosLegenda[currentLayer].GetLegenda(LegendaAtual).GetRanges().ToList().AsReadOnly();

            for (int i = 0; i < identidadeLayers.Length; i++)
            {
                if (identidadeLayers[i] == null)
                {
                    continue;
                }

                await Bus.Send(new AlterarLegendaImutavel(identidadeLayers[i], dadosLegenda[i].GetLegenda(LegendaAtual)));
            }

            // A single redraw after the loop applies all legend changes at once.
            await Bus.Send(new RedesenharMapa(identidadeMapa!));
        }

        public async Task TaskAlterarSensor()
        {
            await ContextSwitcher.SwitchTo(SynchronizationContext);

            var layerIndex = 0;
            // Example: SensorAtual equal to Sensores[1] gives sensorIndex 1 and layer slot 1
            // (speed); a value not in the list gives -1, which leaves layerIndex at 0.
            var sensorIndex = Sensores.IndexOf(SensorAtual);

            switch (sensorIndex)
            {
                case 0:
                    layerIndex = 0;
                    break;
                case 1:
                    layerIndex = 1;
                    break;
            }

            // The old layer is hidden and the new one shown; when both are the same slot, that
            // layer receives a hide and then a show.
            if(identidadeLayers[currentLayer] != null)
                Bus.Send(new AlterarVisibilidadeLayerImutavel(identidadeLayers[currentLayer]!, false));

            if (identidadeLayers[layerIndex] != null)
                Bus.Send(new AlterarVisibilidadeLayerImutavel(identidadeLayers[layerIndex]!, true));

            await Bus.Send(new RedesenharMapa(identidadeMapa!));
            // currentLayer is updated before TaskAlterarLegenda runs, so Ranges reflect the newly
            // shown layer.
            currentLayer = layerIndex;

            await TaskAlterarLegenda();
        }

        async Task PrencherTelemetriasContinuas()
        {
            // Nothing loads without a job identity or a registered map.
            if ((ModeloControlador?.SessaoDoDispositivo?.Comando?.IdentidadeTrabalho == null) || identidadeMapa == null)
            {
                return;
            }

            var obterTodasTelemetriasContinuaGeometriaPorTrabalhoPorAplicacao =
                new ObterTodasTelemetriasContinuaGeometriaPorTrabalhoPorAplicacao(
                    ModeloControlador.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    new IdentidadeTrabalhoPorAplicacao(
                        ModeloControlador.SessaoDoDispositivo.Comando.IdentidadeTrabalho,
                        FabricaIdentidadeTipoAplicacao.Navegacao),
                    0,
                    int.MaxValue,
                    false,
                    false);

            // Asks for every item in one page, with a count of int.MaxValue; any failure, a non-Ok
            // warning or a missing page leaves the map without telemetry.
            var consulta = await Bus.Send(obterTodasTelemetriasContinuaGeometriaPorTrabalhoPorAplicacao).NoSync();

            if (!consulta.TryGetValue(out var paginaResultado, out var avisosTelemetriaContinua) || avisosTelemetriaContinua != AvisosTelemetriaContinua.Ok || paginaResultado == null)
            {
                return;
            }

            var telemetriasContinuasGeometria = paginaResultado.Itens.Where(x => x != null).ToArray();
            // The first section with at least one coordinate anchors the UTM zone; if no section
            // has geometry, nothing is loaded.
            var telemetriaContinuaSecaoGeometria = telemetriasContinuasGeometria.SelectMany(t => t.Secoes).FirstOrDefault(s => s.Geometria.Length > 0);

            if (telemetriaContinuaSecaoGeometria == null)
                return;

            // The ??= operator leaves an already set zone untouched.
            zone ??= new UtmZoneRelative(telemetriaContinuaSecaoGeometria.Geometria[0]);

            foreach (var telemetriaContinua in telemetriasContinuasGeometria)
            {
                foreach (var secao in telemetriaContinua.Secoes)
                {
                    var polygon = secao.Geometria.ToUtm(zone).ToMetrePolygon();
                    var dado = new DadosTelemetria(polygon, secao.ColecaoValorSensor);
                    // The ID is the list count before Add, which is the index this item receives:
                    // the first section gets ID 0, the second ID 1, and so on.
                    kdTree.AddPoint(new PolygonKdTreeElement(dado.Polygon, (uint)dadosTelemetrias.Count));
                    dadosTelemetrias.Add(dado);

                    telemetryBounds = telemetryBounds.ExtendToInclude(dado.Bounds);
                }
            }

            // Both layers are built from the complete list, so they come after the loop; each is
            // created hidden.
            await CarregarLayer(FabricaIdentidadeSensorNavegacao.DistanciaLinha, 0).NoSync();
            await CarregarLayer(FabricaIdentidadeSensorNavegacao.Velocidade, 1).NoSync();

            // Legends are built after the layers exist, so TaskAlterarLegenda can apply them to
            // both slots and fill Ranges for the current one.
            dadosLegenda[0] = new DadosLegenda(dadosTelemetrias, FabricaIdentidadeSensorNavegacao.DistanciaLinha);
            dadosLegenda[1] = new DadosLegenda(dadosTelemetrias, FabricaIdentidadeSensorNavegacao.Velocidade);

            await TaskAlterarLegenda().NoSync();

            // Only now is the current layer made visible, because CarregarLayer hides every layer
            // it creates.
            if (identidadeLayers[currentLayer] != null)
                Bus.Send(new AlterarVisibilidadeLayerImutavel(identidadeLayers[currentLayer]!, true));

            // Pins go on a separate marker layer registered on the same map.
            var layerPinsIdentity = await Bus.Send(new CadastrarLayerMutavel(identidadeMapa!, LayerType.LayerMarkers)).NoSync();

            layerPins = layerPinsIdentity;

            if (layerPins == null)
                return;

            // The pin starts at float.MaxValue on both axes and is moved by On3DMapClick to each
            // clicked point.
            var pinIdentity = await Bus.Send(
                new CadastrarImagemMutavel(
                    layerPins,
                    ImageType.Pin,
                    new Point2D(float.MaxValue, float.MaxValue),
                    0.6f
                )
            ).NoSync();

            // Assigning pin last is what enables click handling in On3DMapClick.
            pin = pinIdentity;
        }

        /// <summary>
        /// Sends zoom, then redraw, then updates the count; with no registered map nothing happens
        /// and zoomLevel stays unchanged.
        /// </summary>
        private async Task TaskZoomIn()
        {
            if (identidadeMapa == null)
                return;

            await Bus.Send(new AlterarZoom(identidadeMapa, true)).NoSync();

            await Bus.Send(new RedesenharMapa(identidadeMapa!)).NoSync();
            // Counted only after both sends have completed.
            zoomLevel++;
        }

        private async Task TaskZoomOut()
        {
            if (identidadeMapa == null)
                return;

            await Bus.Send(new AlterarZoom(identidadeMapa, false)).NoSync();

            await Bus.Send(new RedesenharMapa(identidadeMapa!)).NoSync();
            zoomLevel--;
        }

        /// <summary>
        /// Registered as the map's click callback in CadastrarMapa; because it is async void, the
        /// map does not wait for it to finish.
        /// </summary>
        async void On3DMapClick(Vector2 onMapPosition)
        {
            // Clicks that arrive before the pin exists, that is before telemetry has loaded, are
            // ignored.
            if (kdTree == null || pin == null)
                return;

            var p = new Point2D(onMapPosition.X, onMapPosition.Y);
            await Bus.Send(new AlterarImagemMutavel(pin, ImageType.Pin, p,0.6f)).NoSync();
            await Bus.Send(new RedesenharMapa(identidadeMapa!)).NoSync();

            // The popup values reach bound UI, so they are set back on the captured
            // SynchronizationContext rather than on the thread the sends continued on.
            await ContextSwitcher.SwitchTo(SynchronizationContext);

            // Values are cleared and the popup hidden first, so a click outside every polygon
            // leaves the popup closed.
            Velocidade = 0;
            DistanciaLinha = 0;
            PopupIsVisible = false;

            // Only the 10 nearest elements to the click are tested, and the first polygon that
            // contains the point wins. Example: a click inside the polygon stored with ID 7 finds
            // neighbour ID 7, and dadosTelemetrias[7] fills the popup with its speed and line
            // distance.
            var neighbours = kdTree.NearestNeighbours(p, 10, -1d);

            foreach (var neighbour in neighbours)
            {
                var poly = dadosTelemetrias[(int)neighbour.Value.ID].Polygon;
                if (poly.IsAt(p))
                {
                    Velocidade = dadosTelemetrias[(int)neighbour.Value.ID].Velocidade;
                    DistanciaLinha = dadosTelemetrias[(int)neighbour.Value.ID].DistanciaLinha;
                    PopupIsVisible = true;
                    return;
                }
            }

            // Reached when none of the candidates contains the point; only a debug trace is
            // written.
            Debug.WriteLine("Outside shape: " + onMapPosition);
        }

        /// <summary>
        /// Registers a map for Mapa3DInterface and stores its identity in identidadeMapa, which
        /// every later step of the load sequence depends on.
        /// </summary>
        async Task<bool> CadastrarMapa()
        {
            identidadeMapa = await Bus.Send(new CadastrarMapa(Mapa3DInterface!)).NoSync();

            if (identidadeMapa == null)
            {
                ShowPopupErro?.Invoke(
                    this,
                    (
                        StringsNavegacao.Erro,
                        StringsNavegacao.NaoFoiPossivelCadastrarOMapa
                    )
                );

                return false;
            }

            // The click handler is wired only on success; a false result stops the load sequence
            // in the Mapa3DInterface setter.
            await Bus.Send(new DefinirClickCallback(identidadeMapa, On3DMapClick)).NoSync();
            return true;
        }

        async Task ConfigurarCamara()
        {
            if (identidadeMapa == null)
            {
                return;
            }

            await Bus.Send(new LigarPerspectiva(identidadeMapa, false)).NoSync();

            await Bus.Send(new SelecionarVeiculo(new IdentidadeMapaVeiculo(identidadeMapa, 0xff))).NoSync();
        }

        /// <summary>
        /// Creates one polygon layer for the given sensor, adds one polygon per telemetry item
        /// coloured by that sensor's value, hides the layer and stores it in the given slot.
        /// </summary>
        async Task CarregarLayer(IdentidadeSensor identidade,int layerIndex)
        {
           var identidadeMapaLayerImutavel = await Bus.Send(new CadastrarLayerImutavel(identidadeMapa!, LayerType.LayerPolygon)).NoSync();

            // On failure the slot stays null, and TaskAlterarLegenda and TaskAlterarSensor skip
            // null slots.
            if (identidadeMapaLayerImutavel == null)
            {
                Debug.Assert(false, "Erro ao criar layer");
                return;
            }

            for (int i = 0; i < dadosTelemetrias.Count; i++)
            {
                var dado = dadosTelemetrias[i];

                // Polygons are added in list order, so the layer mirrors dadosTelemetrias.
                Bus.Send(
                    new CadastrarPoligonoImutavel(
                        identidadeMapaLayerImutavel,
                        dado.Polygon,
                        dado.GetSensor(identidade)
                    )
                );
            }

            // Each layer starts hidden; the caller decides which slot to show.
            Bus.Send(new AlterarVisibilidadeLayerImutavel(identidadeMapaLayerImutavel, false));
            identidadeLayers[layerIndex] = identidadeMapaLayerImutavel;
        }

        /// <summary>
        /// The new modifier hides the base Dispose. Because the class lists IDisposable itself,
        /// calls made through IDisposable reach this method, but a call through a base-class
        /// reference runs only base.Dispose and leaves kdTree undisposed.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            kdTree.Dispose();
        }

        /// <summary>
        /// Unregisters the map when the run ends and reports a non-Ok result in a popup; the base
        /// OnRunFinishing runs in either case.
        /// </summary>
        protected override async Task OnRunFinishing()
        {
            if (identidadeMapa != null)
            {
                var result = await Bus.Send(new DescadastrarMapa(identidadeMapa));

                if (result != AvisosMapa.Ok)
                {
                    ShowPopupErro?.Invoke(
                        this,
                        (StringsNavegacao.Erro, StringsNavegacao.NaoFoiPossivelDescadastratOMapa)
                    );
                }
            }

            await base.OnRunFinishing().WithSync();
        }
        #endregion
    }

}
