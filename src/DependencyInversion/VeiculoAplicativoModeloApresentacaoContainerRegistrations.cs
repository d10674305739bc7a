/*
 * Registers the navigation application's startup, application model and screen presentation models
 * with the dependency container. The constructor hands the base a sequence holding one nested
 * ImmutableContainerBuilder, which is built from the registration list below. Every entry is
 * transient, so each resolution yields a new instance. The startup and the work-map model are also
 * passed through WithAbstractions.
 */
using System.Collections.Generic;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Cadastro;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.DependencyInversion
{
    public sealed class VeiculoAplicativoModeloApresentacaoContainerRegistrations
        : ImmutableContainerBuilder
    {
        public VeiculoAplicativoModeloApresentacaoContainerRegistrations()
            : base(GetBuilders())
        { }

        static IEnumerable<ContainerBuilder> GetBuilders()
        {
            // GetRegistrations is an iterator, so no registration object is created until the
            // nested builder enumerates the sequence.
            yield return new ImmutableContainerBuilder(GetRegistrations());
        }

        static IEnumerable<ContainerRegistration> GetRegistrations()
        {

            yield return CreateTransient<AplicativoVeiculoStartup>().WithAbstractions();
            yield return CreateTransient<Cadastro.ModeloAplicativoNavegacao>();

            //telas
            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoGuia>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico>();
            yield return CreateTransient<ModeloApresentacaoConfiguracaoVeiculoPilotoHidraulico>();

            yield return CreateTransient<ModeloApresentacaoRelatorioTrabalho>();
            yield return CreateTransient<ModeloApresentacaoListaDeAlarmes>();
            yield return CreateTransient<ModeloApresentacaoMapaTrabalho>().WithAbstractions();
        }
    }
}
