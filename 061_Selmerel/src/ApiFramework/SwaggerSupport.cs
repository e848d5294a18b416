/*
 * Configures JWT bearer authentication and Swagger document generation in one call. Token
 * validation reads the issuer and secret key from the JwtToken configuration section. The Swagger
 * setup declares a Bearer header scheme, applies it to all operations and pulls in XML
 * documentation files when they exist. Tokens must carry the configured issuer as both issuer and
 * audience.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Microsoft.OpenApi.Any;
using Microsoft.OpenApi.Models;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Filters;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace Selmerel.ApiFramework
{
    public class SwaggerSupport
    {
        public SwaggerSupport(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        IConfiguration Configuration { get; }

        public void AddSwagger(IServiceCollection services)
        {
            // Authentication is registered directly on the service collection, so it runs
            // when AddSwagger is called.
            services.AddAuthentication(option =>
            {
                option.DefaultAuthenticateScheme = "Bearer";
                option.DefaultChallengeScheme = "Bearer";
            }).AddJwtBearer(options =>
            {
                // The audience is checked against JwtToken:Issuer, the same value as the issuer.
                // The signing key is the UTF-8 bytes of JwtToken:SecretKey; these values are read
                // when the bearer options are built, not at registration.
                options.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateIssuer = true,
                    ValidateAudience = true,
                    ValidateLifetime = true,
                    ValidateIssuerSigningKey = true,
                    ValidIssuer = Configuration["JwtToken:Issuer"],
                    ValidAudience = Configuration["JwtToken:Issuer"],
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(Configuration["JwtToken:SecretKey"]))
                };
            });

            services.AddSwaggerGen(c =>
            {
                c.SwaggerDoc("v1", new OpenApiInfo
                {
                    Title = "Data Pipeline Builder Server",
                    Version = "v1",
                    Description = "Selmerel Integration Server"
                });
                // When two actions map to the same route and method, only the first description is
                // kept in the document.
                c.ResolveConflictingActions(apiDescriptions => apiDescriptions.First());
                // Adds security requirements to operations based on their authorization
                // attributes.
                c.OperationFilter<SecurityRequirementsOperationFilter>();
                // Declared as an ApiKey in the Authorization header, so the UI sends the field
                // verbatim and the user must type the "Bearer " prefix.
                c.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
                {
                    In = ParameterLocation.Header,
                    Description = "Please enter into field the word 'Bearer' following by space and JWT",
                    Name = "Authorization",
                    Scheme = "bearer",
                    Type = SecuritySchemeType.ApiKey
                });

                // Applies the scheme to the whole document. The reference Id must match the
                // "Bearer" name used in AddSecurityDefinition.
                c.AddSecurityRequirement(new OpenApiSecurityRequirement
                {
                    {new OpenApiSecurityScheme
                    {
                        Reference=new OpenApiReference
                        {
                            Type=ReferenceType.SecurityScheme,
                            Id="Bearer"
                        },
                        Scheme="oauth2",
                        Name="Bearer",
                        In=ParameterLocation.Header
                    },new List<string>() }
                });

                // Set the comments path for the Swagger JSON and UI.
                var xmlFile = "Selmerel.TransferServiceWebApi.xml";
                // Each XML file is included only if it exists; a missing file is skipped without
                // error.
                if (Selmerel.Core.FilePath.FileExists(xmlFile))
                {
                    c.IncludeXmlComments(xmlFile);
                }

                if (Selmerel.Core.FilePath.FileExists("Selmerel.DataContracts.xml"))
                {
                    c.IncludeXmlComments("Selmerel.DataContracts.xml");
                }

            });

            // Makes generated schemas follow Newtonsoft serialization settings and attributes.
            services.AddSwaggerGenNewtonsoftSupport();
        }
    }
}
